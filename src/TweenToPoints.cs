/*
 * Moves the object through the points in order, one iTween move of time seconds each, chained
 * through oncomplete. The first leg eases in, the last eases out, and the rest are linear.
 */
using UnityEngine;
	
public class TweenToPoints : MonoBehaviour 
{
	public GameObject[] points;
	public float time = 1;
	
	int index = -1;
	
	void Start()
	{
		if(points != null)
		{
			MoveToNext();	
		}
	}
	
	private void MoveToNext()
	{
		index++;
		
		if(index < points.Length)
		{
			iTween.EaseType easeType = iTween.EaseType.linear;
			if(index == 0) easeType = iTween.EaseType.easeInSine;
			// With only one point, this check overrides the one above and the single leg eases
			// out.
			if(index == points.Length-1) easeType = iTween.EaseType.easeOutSine;
			
			iTween.MoveTo(gameObject, iTween.Hash("position", points[index].transform.position,
			                                      "time", this.time,
			                                      "easetype", easeType,
			                                      "oncomplete", "MoveToNext"));
		}
	}
	
}
