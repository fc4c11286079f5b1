/*
 * Removes the start button's scale tween, then loads ChooseUser.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

    public TweenScale startButtonTween;

    public void StartGame() { 
        Destroy(startButtonTween);
        LevelLoader.LoadLevel("ChooseUser");
    }
}
