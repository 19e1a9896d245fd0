using UnityEngine;

public class CopyCameraProperties : MonoBehaviour {

	public Camera Original;
	public Camera Target;

	// Update is called once per frame
	public void Update () {
		// Runs every frame, so zoom changes on Original reach Target on the same frame.
		this.Target.fieldOfView = this.Original.fieldOfView;
		this.Target.orthographicSize = this.Original.orthographicSize;
	}
}
