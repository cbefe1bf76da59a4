/*
 * Fills in six cup panels from CupSetup.cups when the menu wakes. Each panel's first child shows
 * the cup name and its next four children are course buttons. Buttons beyond a cup's course count
 * are disabled and blanked. The click handlers forward only the course number 1 to 4 to
 * MainMenuManager.Click_SelectLevel. The cup in a handler's name is not passed, so every cup's
 * LevelN handler sends the same value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupRenaming : MonoBehaviour
{
    void Awake()
    {
        // This needs at least six child panels and six entries in CupSetup.cups; fewer throws when
        // the index is out of range.
        for (int i = 0; i < 6; ++i)
        {
            Transform tr = transform.GetChild(i);
            tr.GetChild(0).GetComponent<Text>().text = CupSetup.cups[i].name;
            for (int j = 0; j < 4; ++j)
            {
                // The offset of 1 skips child 0, which holds the cup title.
                Transform tr2 = tr.GetChild(j + 1);
                // For example, a cup with three courses fills buttons 1 to 3, and j = 3 disables
                // the fourth.
                if (CupSetup.cups[i].courses.Length <= j)
                {
                    // Only the Button component is disabled; the object stays visible with an
                    // empty label.
                    tr2.GetComponent<Button>().enabled = false;
                    tr2.GetChild(0).GetComponent<Text>().text = string.Empty;
                    continue;
                }
                tr2.GetChild(0).GetComponent<Text>().text = CupSetup.cups[i].courses[j].courseName;
            }
        }
    }

    /// <summary>
    /// The argument is the course slot on the panel, 1 to 4, not a global level index.
    /// </summary>
    public void Click_Cup1_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup1_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup1_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup1_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }

    /// <summary>
    /// These send the same values as the cup 1 handlers, with nothing identifying cup 2.
    /// </summary>
    public void Click_Cup2_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup2_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup2_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup2_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }

    public void Click_Cup3_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup3_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup3_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup3_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }

    public void Click_Cup4_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup4_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup4_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup4_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }

    public void Click_Cup5_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup5_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup5_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup5_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }

    /// <summary>
    /// Cup 6 likewise passes only 1 to 4; any cup selection must be tracked elsewhere.
    /// </summary>
    public void Click_Cup6_Level1()
    {
        MainMenuManager.Instance.Click_SelectLevel(1);
    }
    public void Click_Cup6_Level2()
    {
        MainMenuManager.Instance.Click_SelectLevel(2);
    }
    public void Click_Cup6_Level3()
    {
        MainMenuManager.Instance.Click_SelectLevel(3);
    }
    public void Click_Cup6_Level4()
    {
        MainMenuManager.Instance.Click_SelectLevel(4);
    }
}
