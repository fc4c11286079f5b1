/*
 * Shrinks an object to almost nothing with iTween and then destroys it. Add attaches the component
 * and starts the tween. iTween's oncomplete calls ScaleOutComplete by name, and that destroys the
 * whole GameObject.
 */
using UnityEngine;

public class ScaleOut : MonoBehaviour 
{
	static public void Add(GameObject go, float time, iTween.EaseType easeType)
	{
		go.AddComponent(typeof(ScaleOut));
		ScaleOut scaleOut = go.GetComponent(typeof(ScaleOut)) as ScaleOut;
		scaleOut.Activate(time, easeType);
	}
	
	public void Activate(float time, iTween.EaseType easeType)
	{

		// The target scale is 0.001 on each axis, not zero, and the object is destroyed as soon as
		// it gets there.
		iTween.ScaleTo (this.gameObject, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), 
				                                     "time", time, 
				                                     "easetype", easeType, 
				                                     "oncomplete", "ScaleOutComplete"));		
	}
	
	void ScaleOutComplete()
	{
		Destroy(this.gameObject);
	}
	
}
