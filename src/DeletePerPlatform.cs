using UnityEngine;

public class DeletePerPlatform : MonoBehaviour
{
    public Platform DeleteIf;

	// Use this for initialization
	void Start ()
    {
        if (DeleteIf == Platform.Windows && PlatformCheck.IsStandalone()) {
            Destroy(gameObject);
        }
        if (DeleteIf == Platform.WebGL && PlatformCheck.IsWeb()) {
            Destroy(gameObject);
        }

	}

 
	// Update is called once per frame
	void Update ()
    {
		
	}
}

public static class PlatformCheck
{
    public static bool IsStandalone() {
        #if UNITY_STANDALONE
        return true;
        #else
        return false;
        #endif
    }

    public static bool IsWeb() {
        #if UNITY_WEBGL
        return true;
        #else
        return false;
        #endif
    }
}
