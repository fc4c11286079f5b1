/*
 * Lets the player pick, create or delete a user profile, where each profile is a folder under the
 * persistent data path and the "default" folder is ignored. CreateButtons makes one grid button
 * per profile folder and wires its select and delete events. Choosing a profile sets User.UserId
 * and routes by saved progress. Deleting removes the folder, renumbers the remaining buttons and
 * leaves delete mode. New names are checked against folder names while typing and again on submit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ChooseUserScreen : MonoBehaviour
{
    public UIPanel newUserPanel;
    public UIPanel chooseUserPanel;
    public UIScrollView scroller;
    public GameObject buttonPrefab;
    public UIGrid userGrid;
    public UIInput userInput;
    public UIButton okButton;
    public UILabel warningLabel;
    private string newUserName;
    private List<ExistingUserButton> userButtons;
    private bool deleteOn;

    private void Start()
    {
        newUserPanel.alpha = 0;
        chooseUserPanel.alpha = 0;
        NGUITools.SetActive(okButton.gameObject, false);
        NGUITools.SetActive(warningLabel.gameObject, false);
        CreateButtons();
    }

    private void CreateButtons()
    {
        Debug.Log(Application.persistentDataPath);
        userButtons = new List<ExistingUserButton>();
        // Counts the non-default folders seen so far and becomes each button's profileIndex; with
        // folders "default", "a", "b" the buttons get 0 and 1.
        int profInd = 0;
        foreach (string d in Directory.GetDirectories(Application.persistentDataPath))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(d);
            if (dirInfo.Name != "default")
            {  
                GameObject btn = (GameObject)Instantiate(buttonPrefab);
                userGrid.AddChild(btn.transform);
                btn.transform.localScale = Vector3.one;
                ExistingUserButton btnScript = (ExistingUserButton)btn.GetComponentInChildren(typeof(ExistingUserButton));
                btnScript.profileIndex = profInd;
                userButtons.Add(btnScript);
                NGUITools.SetActive(btnScript.deleteButton.gameObject, false);
                btnScript.label.text = dirInfo.Name;
                btnScript.OnSelect += new ExistingUserButton.Select(UserButtonChosen);
                btnScript.OnDelete += new ExistingUserButton.Delete(UserButtonDelete);
                profInd += 1;
            }
        }
        if (profInd == 0) //this is here so we don't have any other users
            NGUITools.SetActive(chooseUserPanel.gameObject, false);
    }
    
    /// <summary>
    /// Compares exactly against every folder name, "default" included, so "default" also counts as
    /// taken.
    /// </summary>
    bool AlreadyExists(string userName)
    {
        bool result = false;
        foreach (string d in Directory.GetDirectories(Application.persistentDataPath))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(d);
            if (dirInfo.Name == userName)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// No guide chosen goes to ChooseGuide, a guide without an avatar goes to EditAvatar, and both
    /// go to EditEmotion.
    /// </summary>
    void UserButtonChosen(ExistingUserButton btn)
    {
        User.UserId = btn.label.text; //set the new user's profile, app knows where to save everything
        User.Save();
        if (User.ChosenGuide)
        {
            if (User.MadeAvatar)
                LevelLoader.LoadLevel("EditEmotion");
            else LevelLoader.LoadLevel("EditAvatar");
        }
        else LevelLoader.LoadLevel("ChooseGuide");
    }
    
    void UserButtonDelete(ExistingUserButton btn)
    {
        string p = Application.persistentDataPath;
        // Rebuilds the filtered folder list that CreateButtons used, so profileIndex only finds
        // the right folder while GetDirectories returns the folders in the same order as when the
        // buttons were made.
        List<string> dirs = new List<string>();
        foreach (string d in Directory.GetDirectories(p))
            if (new DirectoryInfo(d).Name != "default")
                dirs.Add(d);
        foreach (string f in Directory.GetFiles(dirs[btn.profileIndex]))
            File.Delete(f);
        Directory.Delete(dirs[btn.profileIndex], true); //deletes files recursively
        userGrid.RemoveChild(btn.transform);
        userButtons.Remove(btn);
        Destroy(btn.gameObject);
        // Renumbers the remaining buttons from 0 so they match the list again; after index 1 of 3
        // is deleted, the old index 2 becomes 1.
        int profInd = 0;
        foreach (ExistingUserButton e in userButtons)
        {
            e.profileIndex = profInd;
            profInd += 1;
        }
        // Delete buttons are visible only in delete mode, so this toggle turns delete mode off
        // after a deletion.
        ToggleDelete();
    }

    public void onSubmitNewUser(string text)
    {
        // An empty name or an existing one hides OK and clears newUserName; otherwise the profile
        // is created and the scene changes at once.
        if(text != string.Empty && !AlreadyExists(userInput.value)) {
            newUserName = text;
            NGUITools.SetActive(okButton.gameObject, true);
            CreateUser();
        }
        else
        {
            newUserName = null;
            NGUITools.SetActive(okButton.gameObject, false);
        }
    }

    public void OnUserNameChange()
    {
        if (AlreadyExists(userInput.value))
        {
            Debug.Log("exists");
            NGUITools.SetActive(okButton.gameObject, false);
            NGUITools.SetActive(warningLabel.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(okButton.gameObject, true);
            NGUITools.SetActive(warningLabel.gameObject, false);
        }
    }

    public void CreateUser()
    {
        User.UserId = userInput.value; //set the new user's profile, app knows where to save everything
        User.Save();
        LevelLoader.LoadLevel("ChooseGuide");
    }

    public void ToggleDelete()
    {
        if (deleteOn) deleteOn = false;
        else deleteOn = true;
        foreach (ExistingUserButton btn in userButtons)
        {
            if (deleteOn)
                NGUITools.SetActive(btn.deleteButton.gameObject, true);
            else NGUITools.SetActive(btn.deleteButton.gameObject, false);
        }
    }
}
