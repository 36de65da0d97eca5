using UnityEngine;

public class DoNotDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The object survives scene loads. A second copy in a reloaded scene would also survive.
        DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
