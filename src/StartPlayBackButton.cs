using UnityEngine;

/// <summary>
/// Back key or click hides vDisableObject.
/// </summary>
public class StartPlayBackButton : MonoBehaviour {
	
	public GameObject vDisableObject;

	// Use this for initialization
	void Start () {
		if (vDisableObject == null)		Debug.LogError("vDisableObject is empty - " + this);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Escape)) {							// Android関係処理
			OnClick();
		}
	}
	
	public void OnClick() {
		vDisableObject.SetActive(false);
	}
}
