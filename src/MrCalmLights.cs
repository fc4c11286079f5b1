/*
 * Steps the anger display down one light at a time. Levels 3, 2 and 1 each shrink away the
 * previous light (light04, light03, light02) and switch on the next, and any other level does
 * nothing.
 */
using Spine;
using UnityEngine;

public class MrCalmLights : MonoBehaviour 
{
	public GameObject light01;
	public GameObject light02;
	public GameObject light03;
	public GameObject light04;
	
	public void SetAngerLevel(int newLevel)
	{
		switch(newLevel)
		{
		case 3:
			ScaleOut.Add(this.light04, 0.1f, iTween.EaseType.linear);
			this.light03.SetActive(true);
			break;
		case 2:
			ScaleOut.Add(this.light03, 0.1f, iTween.EaseType.linear);
			this.light02.SetActive(true);
			break;
		case 1:
			ScaleOut.Add(this.light02, 0.1f, iTween.EaseType.linear);
			this.light01.SetActive(true);
			break;
		}		
	}
	
}
