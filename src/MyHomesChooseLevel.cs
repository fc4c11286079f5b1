/*
 * Button handlers that load the room designer scene or the homes map scene.
 */
using UnityEngine;

public class MyHomesChooseLevel : MonoBehaviour 
{
	public void ChooseRoom()
	{
		LevelLoader.LoadLevel("RoomDesigner");
	}
	
	public void ChooseMap()
	{
		LevelLoader.LoadLevel("MyHomesMap");
	}
}
