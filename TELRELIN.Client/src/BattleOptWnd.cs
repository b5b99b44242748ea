/*
 * In-battle options window. The battle is paused while it is enabled and resumes when it is
 * disabled. Its buttons surrender after a confirm popup, close the window, or open the battle help
 * window. Its two switches toggle an info panel and the enemy-identification setting, and the
 * latter is stored in PlayerPrefs.
 */
using TELRELIN.GameData;
using UnityEngine;

public class BattleOptWnd : MonoBehaviour
{
    public Switch m_ShowInfoVisibilitySwitch;
    public Switch m_IdentifyTheEnemySwitch;

    public GameObject btnSurrender;
    public GameObject btnContinue;
    public GameObject infoWnd;

    public GameObject m_HelpBnt;

    internal BattleMain battleMain;
    void Start()
    {
        UIEventListener.Get(btnSurrender).onClick = Surrender;
        UIEventListener.Get(btnContinue).onClick = CloseSelf;

        UIEventListener.Get(m_HelpBnt).onClick = OnClickHelpBnt;
        // Defaults to on when nothing has been saved. IsOn is restored before the handler below is
        // attached, so restoring it does not go through IdentifyTheEnemySwitch.
        m_IdentifyTheEnemySwitch.IsOn = PlayerPrefs.GetInt("IdentifyTheEnemy", 1) == 1;
        m_ShowInfoVisibilitySwitch.OnChange = ChangeInfoVisibility;
        m_IdentifyTheEnemySwitch.OnChange = IdentifyTheEnemySwitch;
    }

    void OnEnable()
    {
        // battleMain must be set before the first enable; BattleMainUI.Init assigns it.
        battleMain.Pause(true);
        this.transform.localPosition = new Vector3(0, 0, -1100);
    }

    void OnDisable()
    {
        battleMain.Pause(false);
    }

    private void Surrender(GameObject go)
    {
        PopupWnd.Function functionOnYesClick = delegate
            {
                // Hiding the window first triggers OnDisable, which unpauses the battle, and only
                // then does OnGiveUp run.
                gameObject.SetActive(false);
                battleMain.OnGiveUp();
                return true;
            };

        //功能：弹出对话窗
        PopupWnd.Create(2887, PopupWnd.MainType.Confirm, PopupWnd.MinorType.Message, functionOnYesClick, null, null)
            .SetMessageData(7027);
        //如果点击了”是“的话执行方法FunctionOnYesClick,如果点击了”不是“什么都不做
    }

    void IdentifyTheEnemySwitch(bool isIdentify)
    {
        battleMain.SetIdentifyTheEnemy(isIdentify);
        // Stored as 1 or 0 under the same key that Start reads back.
        PlayerPrefs.SetInt("IdentifyTheEnemy", isIdentify ? 1 : 0);
    }

    void ChangeInfoVisibility(bool show)
    {
        infoWnd.SetActive(show);
    }

    private void CloseSelf(GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void OnClickHelpBnt(GameObject obj)
    {
        var go = ExplanationWnd.Create(gameObject.transform, ExplanationWnd.ExplanationType.Battle);
        go.transform.localPosition = new Vector3(0, 0, -200);
    }
}
