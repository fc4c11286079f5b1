/*
 * Frames an orthographic camera on a main avatar plus every AvatarDresser found under a container.
 * FitAvatars builds three sample points per avatar and moves the camera to their average. It then
 * shrinks the view and lets FitLocation widen it until each point lies inside the viewport. Both
 * public methods fetch the Camera lazily, so either can be called first.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class CameraZoomToFit : MonoBehaviour {
	public GameObject avatarContainer;
	public GameObject mainAvatar;
	private Camera myCam;

	/// <summary>
	/// The left, right and up offsets mark a box of 0.2 wide and 0.6 tall around each avatar's
	/// origin that the view must contain.
	/// </summary>
	private Vector3 leftVec = new Vector3(-0.1f,0f,0f);
	private Vector3 rightVec = new Vector3(0.1f,0f,0f);
	private Vector3 upVec = new Vector3(0f,0.6f,0f);

	public void FitAvatars()
	{
		if (myCam == null)
		{
			myCam = GetComponent<Camera>();
		}

		List<Vector3> points = new List<Vector3>();

		points.Add(mainAvatar.transform.position + leftVec);
		points.Add(mainAvatar.transform.position + rightVec);
		points.Add(mainAvatar.transform.position + upVec);
		foreach(EldeRex.Avatar.AvatarDresser ad in avatarContainer.GetComponentsInChildren<EldeRex.Avatar.AvatarDresser>())
		{
			points.Add(ad.transform.position + leftVec);
			points.Add(ad.transform.position + rightVec);
			points.Add(ad.transform.position + upVec);
		}

		//set up our center point 
		Vector3 centerPoint = Vector3.zero;
		foreach(Vector3 p in points)
		{
			centerPoint += p;
		}
		// Example: a main avatar at (0,0) and one child at (2,0) give x values -0.1, 0.1, 0, 1.9,
		// 2.1 and 2, which sum to 6. The y values sum to 1.2. Over 6 points the centre is (1,
		// 0.2). The camera's own z is kept, so it only slides in the plane.
		centerPoint.x = centerPoint.x/points.Count;
		centerPoint.y = centerPoint.y/points.Count;
		centerPoint.z = this.transform.position.z;

		this.transform.position = centerPoint;
		// FitLocation only ever grows the size, so it is reset to a small value here; without the
		// reset a wider zoom from an earlier call would remain. Because the centre stays fixed
		// while the size grows, points fitted earlier stay in view.
		myCam.orthographicSize = 0.1f;

		//start checking the size of the camera
		foreach(Vector3 p in points)
		{
			FitLocation(p);
			GameObject testGO = new GameObject("Test");
			testGO.transform.position = p;
			Destroy(testGO);
		}
	}

	private void FitAvatar(Vector3 pos)
	{
		FitLocation(pos+new Vector3(-0.1f,0f,0f));
		FitLocation(pos+new Vector3(0.1f,0f,0f));
		FitLocation(pos+new Vector3(0f,0.6f,0f));
	}

	private void SetCameraLocation()
	{
		//center is calculated as the average of all of the avatars
		Vector3 center = Vector3.zero;
		// Here each avatar counts once at 0.1 above its origin, and count starts at 1 for the main
		// avatar. The averaged z is discarded.
		Vector3 midPointAvatar = new Vector3(0f,0.1f,0f);
		int count = 1;
		center += mainAvatar.transform.position + midPointAvatar;
		foreach(EldeRex.Avatar.AvatarDresser ad in avatarContainer.GetComponentsInChildren<EldeRex.Avatar.AvatarDresser>())
		{
			center += ad.transform.position + midPointAvatar;
			count++;
		}
		center.x = center.x/count;
		center.y = center.y/count;
		center.z = center.z/count;
		this.transform.position = new Vector3(center.x, center.y, this.transform.position.z);
	}

	public void FitLocation(Vector3 point)
	{
		if (myCam == null)
		{
			myCam = GetComponent<Camera>();
		}
		Vector3 viewportPoint;
		bool isVisible = false;
		// Grows the size in steps of 0.1 until the point's viewport x and y both fall within 0 to
		// 1.
		while (isVisible == false)
		{
			isVisible = true;
			viewportPoint = myCam.WorldToViewportPoint(point);
			if ((viewportPoint.x < 0) || (viewportPoint.y < 0) || (viewportPoint.x>1) || (viewportPoint.y>1))
			{
				isVisible = false;
			}
			if (isVisible == false)
			{
				myCam.orthographicSize += 0.1f;
			}
		}
	}
}
