using UnityEngine;

public class GameCaptureMouse : MonoBehaviour
{
  public bool CursorVisible = false;

  /// <summary>
  /// The cursor starts as CursorVisible. It is shown only while over this object's collider.
  /// </summary>
  private void Awake()
  {
    Cursor.visible = CursorVisible;
  }

  // Use this for initialization
  void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

  void OnMouseEnter()
  {
    Cursor.visible = true;
  }

  void OnMouseExit() {
    Cursor.visible = false;
  }
}
