/*
 * Sets up the game's server session. Start installs the forced-upgrade handler and registers for
 * push notifications. LoginToPCubed is a coroutine that polls the server connection until it is
 * ready or out of attempts. It then runs an auto-login seeded with credentials from
 * KeyValueStorage, reports the outcome through the callback and, on success, saves the current
 * user's primary credentials for the next launch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using MelriLor.PCubed.AppIntegration;
using MelriLor.PCubed.Tasks;
using MelriLor.PCubed.Services;
using MelriLor.Notifications;

public class TIRPCubedManager : Singleton<TIRPCubedManager>
{
	/// <summary>
	/// These three keys are written together in WriteUserCredentials, and GetStoredUser builds a
	/// user only when all three are present.
	/// </summary>
	private const string c_profileKeyPCubedUserType  = "PCUB_user_auth_type";
	private const string c_profileKeyPCubedUserAuthID  = "PCUB_user_auth_id";
	private const string c_profileKeyPCubedUserToken = "PCUB_user_auth_token";
	/// <summary>
	/// This class only reads this flag, in Start.
	/// </summary>
	private const string c_profileKeyDeviceRegisteredForPush = "DEV_push_registered";

	#region Serialized Fields

	/// <summary>
	/// Both are read by LoginToPCubed; with zero attempts the polling loop is skipped entirely.
	/// </summary>
	[SerializeField]
	private int m_secondsBetweenOnlineCheck;
	[SerializeField]
	private int m_numOnlineCheckAttempts;

	#endregion

	public void Start( )
	{
		CoreObjectManager.ForceUpgradeHandler = new TIRForcedUpgradeHandler( );
		bool bool_deviceRegisteredForPushNotifications;
		// Registers only when the flag is found and true, and on Android regardless of the flag.
		if ( ( KeyValueStorage.TryGetValue<bool>( c_profileKeyDeviceRegisteredForPush, out bool_deviceRegisteredForPushNotifications ) && bool_deviceRegisteredForPushNotifications )
			|| Application.platform == RuntimePlatform.Android )
		{
			PushNotifications.Instance.RegisterDevice( );
		}
	}

	#region Public Methods

	public IEnumerator LoginToPCubed( System.Action<bool> connectionSuccessfulCallback )
	{
		int loginAttempts = 0;
		// Stops as soon as the connection is ready; for example, 5 attempts 2 seconds apart give
		// up after about 10 seconds.
		while ( loginAttempts < m_numOnlineCheckAttempts )
		{
			if ( ( CoreObjectManager.ServerConnection != null ) && ( CoreObjectManager.ServerConnection.IsReady ) )
				break;

			yield return new WaitForSeconds( m_secondsBetweenOnlineCheck );
			loginAttempts++;
		}

		if ( !CoreObjectManager.ServerConnection.IsReady )
		{
			// Connection to server failed, can not proceed with login
			if ( connectionSuccessfulCallback != null )
				connectionSuccessfulCallback( false );
		}
		else
		{
			CoreObjectManager.ServerConnection.SetLanguageAcceptHeader( SystemLanguageHeaderMappings.GetHeaderStringFromSystemLanguage( Application.systemLanguage ) );
			User storedUser = GetStoredUser( );
			ServerTaskMachine loginMachine = UserLoginTaskMachineFactory.CreateAutoLogin( );
			// The "user" entry is null when no complete set of credentials is stored.
			loginMachine.Begin( null , new Dictionary<string,object>( ) { { "user", storedUser } }, true );
			// Yields once per frame until the machine leaves Undetermined.
			while ( loginMachine.TaskResult == ServerTaskMachine.Result.Undetermined )
				yield return false;

			if ( loginMachine.TaskResult == ServerTaskMachine.Result.Completed )
			{
				if ( connectionSuccessfulCallback != null )
					connectionSuccessfulCallback( true );

				// Credentials are saved only after a completed login, and after the callback has
				// already run.
				WriteUserCredentials( CoreObjectManager.ServiceManager.GetService<UserService>( ).CurrentUser );
			}
			else
			{
				if ( connectionSuccessfulCallback != null )
					connectionSuccessfulCallback( false );
			}
		}
	}

	public void RegisterForPushNotifications( )
	{
		MelriLor.Notifications.PushNotifications.Instance.RegisterDevice( );
	}

	#endregion

	#region Private Methods

	User GetStoredUser( )
	{
		User storedUser = null;
		if ( KeyValueStorage.Contains( c_profileKeyPCubedUserType )
			&& KeyValueStorage.Contains( c_profileKeyPCubedUserToken )
			&& KeyValueStorage.Contains( c_profileKeyPCubedUserAuthID ) )
		{
			storedUser = new User(
				(string)KeyValueStorage.GetValue( c_profileKeyPCubedUserType, string.Empty ),
				(string)KeyValueStorage.GetValue( c_profileKeyPCubedUserAuthID, string.Empty ),
				(string)KeyValueStorage.GetValue( c_profileKeyPCubedUserToken, string.Empty )
			);
		}
		return storedUser;
	}

	void WriteUserCredentials( User user )
	{
		// Storage is written only when the user has a primary auth service, but Flush runs in both
		// cases.
		UserAuthService userAuthService = user.PrimaryAuthService;
		if ( userAuthService != null )
		{
			KeyValueStorage.SetValue( c_profileKeyPCubedUserType, userAuthService.Type );
			KeyValueStorage.SetValue( c_profileKeyPCubedUserAuthID, userAuthService.ID );
			KeyValueStorage.SetValue( c_profileKeyPCubedUserToken, userAuthService.Token );
		}
		KeyValueStorage.Flush( );
	}
	#endregion
}
