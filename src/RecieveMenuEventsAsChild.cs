using UnityEngine;

/// <summary>
/// Marker component: MenuStateManager.JumpToMenu sends UpdateMenuPositon to every object that
/// carries it.
/// </summary>
public class RecieveMenuEventsAsChild : MonoBehaviour {

}
