/*
 * Debug panel drawn with Unity's immediate-mode GUI: buttons start a PCubed login coroutine or
 * push-note registration, and labels show connection state and the current user ID.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public class TIRPCubedDemo : MonoBehaviour {

	public void OnGUI() {
		GUILayout.BeginVertical();
		if(GUILayout.Button("Login to PCubed")) {
			StartCoroutine(Singleton<TIRPCubedManager>.Instance.LoginToPCubed(null));
		}
		if(GUILayout.Button("Register for Push Notes")) {
			Singleton<TIRPCubedManager>.Instance.RegisterForPushNotifications();
		}
		GUILayout.Label("Connected to PCubed: " + (CoreObjectManager.ServerConnection.IsReady ? "Yes" : "No"));
		UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
		// Either the service or its current user may be null before login.
		if(userService != null && userService.CurrentUser != null)
			GUILayout.Label ("Current User ID: " + userService.CurrentUser.PCubedID);
		
		GUILayout.EndVertical();
	}
}
