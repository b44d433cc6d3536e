/*
 * A full screen that refuses input while any popup is open and handles choosing a game mode from
 * the main menu.
 */
using UnityEngine;

public class UIScreen : UIScreenBase
{
    #region Overrider methods

    public override bool allowInput
    {
        get
        {
            return base.allowInput && screenManager.popupsCount == 0;
        }
    }
    #endregion

    #region Instance methods

    public void MainMenuSelectMode(int mode)
    {
        if (allowInput)
        {
            // Disabling input first stops repeated taps. Mode 2, for example, plays "gamemode2",
            // and 0.3 s later PackMenu opens with direction -1.
            allowInput = false;
            ChangeGameMode(mode);
            PlaySoundLocalized("gamemode" + mode.ToString("0"));
            Invoke("GoToPackMenu", 0.3f);
            MainMenuObjects(false);
        }
    }

    void GoToPackMenu()
    {
        ChangeScreenLeft("PackMenu");
    }

    #endregion

    #region Entry methods

    public void BeginExit()
    {

    }

    public void EndExit()
    {
        Destroy(gameObject);
    }
    #endregion
}
