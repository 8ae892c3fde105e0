using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes shared by several screens' buttons.
/// </summary>
public class ButtonManage : MonoBehaviour
{
    /// <summary>
    /// Saves the progress, then goes back to the main menu.
    /// </summary>
    public static void OnMainMenu()
    {
        GameInformation.Save();
        SceneManager.LoadScene("MainMenu");
    }

    //选角界面
    public static void OnCharacterSelect()
    {
        SoundsManage._SoundsManage.OnButton();
        SceneManager.LoadScene("CharacterSelect");
    }
}
