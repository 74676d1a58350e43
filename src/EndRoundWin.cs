/*
 * Builds the end-of-round screen from results fetched from a web service for the last room.
 * LoadResults posts the room name and splits the reply into blue and red lists of player rows,
 * remembering the local player's row. It sorts each list, works out the winning team from that
 * row, and fills the winner and defeated tables through FillRows. It then shows a coin breakdown:
 * per-kill rewards, best-in-team, victory and premium bonuses, and a death penalty. Alongside
 * this, a Google Play Games sign-in reports achievements from GlobalScript.LastTeam and
 * LastWinTeam.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;

public class EndRoundWin : MonoBehaviour
{
    public UILabel TankLabel;
    public UILabel SupportLabel;
    public UILabel HeliLabel;
    public UILabel TargetLabel;
    public UILabel WinnerLabel;
    public UILabel BestPlayerLabel;
    public UILabel PremiumLabel;
    public UILabel DeathsLabel;
    public UILabel TotalLabel;
    public UILabel Label;
    public UILabel WinTeamName;
    public UILabel DefTeamName;
    public GameObject[] WinTeamTableRows;
    public GameObject[] DefTeamTableRows;
    public GlobalScript.EndRoundTable[] RedTeam;
    public GlobalScript.EndRoundTable[] BlueTeam;
    /// <summary>
    /// The local player's row, set in LoadResults when a row's ID equals GlobalScript.UserID; if
    /// several rows match, the last one is kept. The coin breakdown is read from it.
    /// </summary>
    GlobalScript.EndRoundTable Myt;

    public UIGrid GRID;

    /// <summary>
    /// Writes each entry of RowsList into the table row at the same index, so TableRows needs at
    /// least as many entries as RowsList. Rows past RowsList.Length keep whatever text they had.
    /// The local player's cells are drawn in gold (233, 171, 34); all others are drawn in white.
    /// </summary>
    private void FillRows(GlobalScript.EndRoundTable[] RowsList, GameObject[] TableRows)
    {

        for (int i = 0; i < RowsList.Length; i++)
        {
            TableRows[i].transform.Find("PlayerName").GetComponent<UILabel>().text = RowsList[i].PlayerName;
            if (RowsList[i].ID == GlobalScript.UserID)
            {
                TableRows[i].transform.Find("PlayerName").GetComponent<UILabel>().color = new Color(233f / 255f, 171f / 255f, 34f / 255f);
            }
            else
            {
                TableRows[i].transform.Find("PlayerName").GetComponent<UILabel>().color = Color.white;
            }
            // D8 pads the score to eight digits, so 1234 is shown as 00001234.
            TableRows[i].transform.Find("Scores").GetComponent<UILabel>().text = RowsList[i].PlayerScores.ToString("D8");
            if (RowsList[i].ID == GlobalScript.UserID)
            {
                TableRows[i].transform.Find("Scores").GetComponent<UILabel>().color = new Color(233f / 255f, 171f / 255f, 34f / 255f);
            }
            else
            {
                TableRows[i].transform.Find("Scores").GetComponent<UILabel>().color = Color.white;
            }
            // TotalDepths is the death count; the deaths line multiplies it by DeathCost.
            TableRows[i].transform.Find("Depths").GetComponent<UILabel>().text = RowsList[i].TotalDepths.ToString();
            if (RowsList[i].ID == GlobalScript.UserID)
            {
                TableRows[i].transform.Find("Depths").GetComponent<UILabel>().color = new Color(233f / 255f, 171f / 255f, 34f / 255f);
            }
            else
            {
                TableRows[i].transform.Find("Depths").GetComponent<UILabel>().color = Color.white;
            }
            // TotalKills is the sum of the four per-type kill counts built in LoadResults.
            TableRows[i].transform.Find("Kills").GetComponent<UILabel>().text = (RowsList[i].TotalKills).ToString();
            if (RowsList[i].ID == GlobalScript.UserID)
            {
                TableRows[i].transform.Find("Kills").GetComponent<UILabel>().color = new Color(233f / 255f, 171f / 255f, 34f / 255f);
            }
            else
            {
                TableRows[i].transform.Find("Kills").GetComponent<UILabel>().color = Color.white;
            }
            TableRows[i].transform.Find("Flags").GetComponent<UISprite>().spriteName = RowsList[i].REG;
        }
    }

    IEnumerator LoadResults()
    {
        // Clears the flag on every row first, because FillRows sets flags only on rows it fills,
        // so unused rows show no flag.
        foreach(GameObject GO in DefTeamTableRows)
        {
            GO.transform.Find("Flags").GetComponent<UISprite>().spriteName = string.Empty;
        }
        foreach (GameObject GO in WinTeamTableRows)
        {
            GO.transform.Find("Flags").GetComponent<UISprite>().spriteName = string.Empty;
        }
        List<GlobalScript.EndRoundTable> TBlue = new List<GlobalScript.EndRoundTable>();
        List<GlobalScript.EndRoundTable> TRed = new List<GlobalScript.EndRoundTable>();

        WWWForm form = new WWWForm();
        form.AddField("RoomName", GlobalScript.LastRoomName);

        // Repeats the POST, a second apart, until a reply arrives without error; nothing after the
        // loop runs before that.
        bool Retry = true;
        while (Retry)
        {
            Debug.Log("Try");
            WWW w = new WWW("http://results.example/RoundResults.aspx", form);
            yield return w;
            if (w.error == null)
            {
                Retry = false;
                string[] SRows = w.text.Split(new string[]{"\r\n"}, System.StringSplitOptions.None);
                // Convert.ToInt32 throws FormatException on a non-numeric header, which ends the
                // coroutine.
                int RowCount = System.Convert.ToInt32(SRows[0]);
                int StartPosition = 0;
                int RoundCount = 18;
                // Caps the count at the number of whole blocks present. With 38 lines, (38 - 1) /
                // 18 = 2, so a header claiming 3 rows is cut to 2; integer division drops a
                // partial block.
                int AvailableRows = (SRows.Length - 1 - StartPosition) / RoundCount;
                if (RowCount > AvailableRows)
                    RowCount = AvailableRows;
                for (int i = 0; i < RowCount; i++)
                {
                    Debug.Log(SRows);
                    for (int j = 2; j < 19; j++)
                        Debug.Log((StartPosition + j) + ":" + SRows[StartPosition + j]);
                    // TotalKills repeats the parse of offsets 7 to 10 (heli, tank, support,
                    // target) and adds them together.
                    GlobalScript.EndRoundTable t = new GlobalScript.EndRoundTable()
                    {
                        ID = System.Convert.ToInt32(SRows[StartPosition + 2 + i * RoundCount]),
                        PlayerName = SRows[StartPosition + 3 + i * RoundCount],
                        PlayerScores = System.Convert.ToInt32(SRows[StartPosition + 4 + i * RoundCount]),
                        REG = SRows[StartPosition + 5 + i * RoundCount],
                        TotalDepths = System.Convert.ToInt32(SRows[StartPosition + 6 + i * RoundCount]),

                        HeliKill = System.Convert.ToInt32(SRows[StartPosition + 7 + i * RoundCount]),
                        TankKill = System.Convert.ToInt32(SRows[StartPosition + 8 + i * RoundCount]),
                        SupportKill = System.Convert.ToInt32(SRows[StartPosition + 9 + i * RoundCount]),
                        TargetKill = System.Convert.ToInt32(SRows[StartPosition + 10 + i * RoundCount]),

                        HeliCost = System.Convert.ToInt32(SRows[StartPosition + 11 + i * RoundCount]),
                        TankCost = System.Convert.ToInt32(SRows[StartPosition + 12 + i * RoundCount]),
                        SupportCost = System.Convert.ToInt32(SRows[StartPosition + 13 + i * RoundCount]),
                        TargetCost = System.Convert.ToInt32(SRows[StartPosition + 14 + i * RoundCount]),

                        TotalKills = System.Convert.ToInt32(SRows[StartPosition + 7 + i * RoundCount]) + System.Convert.ToInt32(SRows[StartPosition + 8 + i * RoundCount]) + System.Convert.ToInt32(SRows[StartPosition + 9 + i * RoundCount]) + System.Convert.ToInt32(SRows[StartPosition + 10 + i * RoundCount]),
                        
                        DeathCost = System.Convert.ToInt32(SRows[StartPosition + 15 + i * RoundCount]),
                        WinTeam = System.Convert.ToInt32(SRows[StartPosition + 16 + i * RoundCount]),
                        BestInTeam = System.Convert.ToInt32(SRows[StartPosition + 17 + i * RoundCount]),
                        Premium = System.Convert.ToInt32(SRows[StartPosition + 18 + i * RoundCount])
                    };
                    // A row whose team line is neither "1" nor "0" goes into no table, but it can
                    // still become Myt.
                    if (SRows[StartPosition + 1 + i * RoundCount] == "1")
                        TBlue.Add(t);
                    else if (SRows[StartPosition + 1 + i * RoundCount] == "0")
                        TRed.Add(t);
                    if (t.ID == GlobalScript.UserID)
                    {
                        Myt = t;
                    }
                }
            }
            else
            {
                Retry = true;
                yield return new WaitForSeconds(1f);
            }
        }
        // Both teams are sorted with GlobalScript.EndRoundTableComparer, so the display order is
        // whatever that comparer defines.
        BlueTeam = TBlue.ToArray();
        RedTeam = TRed.ToArray();
        TBlue = null;
        TRed = null;
        System.Array.Sort(BlueTeam, new GlobalScript.EndRoundTableComparer());
        System.Array.Sort(RedTeam, new GlobalScript.EndRoundTableComparer());

        Debug.Log(BlueTeam.Length);
        Debug.Log(RedTeam.Length);

        // The winner is derived from the local player's row, with teams 0 and 1. If Myt.WinTeam is
        // 1, the player's own team won; otherwise the other team did. For example, LastTeam 1 with
        // WinTeam 0 gives LastWinTeam 0.
        if (Myt.WinTeam == 1)
            GlobalScript.LastWinTeam = GlobalScript.LastTeam;
        else
            if (GlobalScript.LastTeam == 0)
                GlobalScript.LastWinTeam = 1;
            else
                GlobalScript.LastWinTeam = 0;

        // Team 0 is red, so its rows go into the winner table. Blue is drawn as (0, 0.5, 1).
        if (GlobalScript.LastWinTeam == 0)
        {
            WinTeamName.text = Localize.Locales["RedTeam"];
            WinTeamName.color = Color.red;

            DefTeamName.text = Localize.Locales["BlueTeam"];
            DefTeamName.color = new Color(0, 0.5f, 1f);

            FillRows(RedTeam, WinTeamTableRows);
            FillRows(BlueTeam, DefTeamTableRows);
        }
        else
        {
            DefTeamName.text = Localize.Locales["RedTeam"];
            DefTeamName.color = Color.red;

            WinTeamName.text = Localize.Locales["BlueTeam"];
            WinTeamName.color = new Color(0, 0.5f, 1f);

            FillRows(RedTeam, DefTeamTableRows);
            FillRows(BlueTeam, WinTeamTableRows);
        }

        // Compares against the LastWinTeam just set above.
        if (GlobalScript.LastTeam == GlobalScript.LastWinTeam)
            Label.text = Localize.Locales["CongratulationsYourTeamWon"];
        else
            Label.text = Localize.Locales["YourTeamWasDefeated"];

        // Each unit line shows the kill count and kills times cost inside NGUI colour markup
        // ([EAAB22] … [-]). For example, TankKill 3 with TankCost 50 shows "x 3: +150". The line
        // is hidden when the cost is 0 or less.
        if (Myt.TankCost > 0)
        {
            TankLabel.text = "[EAAB22]{TANK} x " + Myt.TankKill.ToString() + ":[-] +" + (Myt.TankKill * Myt.TankCost).ToString() + " {S}";
        }
        else
        {
            TankLabel.gameObject.SetActive(false);
        }
        if (Myt.SupportCost > 0)
        {
            SupportLabel.text = "[EAAB22]{Supp} x " + Myt.SupportKill.ToString() + ":[-] +" + (Myt.SupportKill * Myt.SupportCost).ToString() + " {S}";
        }
        else
        {
            SupportLabel.gameObject.SetActive(false);
        }
        if (Myt.HeliCost > 0)
        {
            HeliLabel.text = "[EAAB22]{Heli} x " + Myt.HeliKill.ToString() + ":[-] +" + (Myt.HeliKill * Myt.HeliCost).ToString() + " {S}";
        }
        else
        {
            HeliLabel.gameObject.SetActive(false);
        }
        if (Myt.TargetCost > 0)
        {
            TargetLabel.text = "[EAAB22]{Targ} x " + Myt.TargetKill.ToString() + ":[-] +" + (Myt.TargetKill * Myt.TargetCost).ToString() + " {S}";
        }
        else
        {
            TargetLabel.gameObject.SetActive(false);
        }

        // The base reward, to which the bonuses below apply in order, each on the running total.
        // For example, a base of 100 becomes 150 with best-in-team, 225 with victory (150 + 75)
        // and 450 with premium; 3 deaths at 20 then leave 390.
        int Coins = Myt.TankKill * Myt.TankCost + Myt.SupportKill * Myt.SupportCost + Myt.HeliKill * Myt.HeliCost + Myt.TargetKill * Myt.TargetCost;
        if (Myt.BestInTeam == 1)
        {
            // Integer division truncates, so a base of 101 adds 50.
            BestPlayerLabel.text = "[EAAB22]" + Localize.Locales["the best in the team"] + ":[-] +" + (Coins/2).ToString() + " {S}";
            BestPlayerLabel.gameObject.SetActive(true);
            Coins = Coins + Coins / 2;
        }
        else
        {
            BestPlayerLabel.text = string.Empty;
            BestPlayerLabel.gameObject.SetActive(false);
        }

        if (Myt.WinTeam == 1)
        {
            WinnerLabel.text = "[EAAB22]" + Localize.Locales["Victory"] + ":[-] +" + (Coins / 2).ToString() + " {S}";
            WinnerLabel.gameObject.SetActive(true);
            // This half is taken after the best-in-team bonus has already been added, so the two
            // bonuses compound.
            Coins = Coins + Coins / 2;
        }
        else
        {
            WinnerLabel.text = string.Empty;
            WinnerLabel.gameObject.SetActive(false);
        }
        if (Myt.Premium == 1)
        {
            PremiumLabel.text = "[EAAB22]Premium:[-] +" + (Coins).ToString() + " {S}";
            PremiumLabel.gameObject.SetActive(true);
            // Premium doubles everything accumulated so far, including both earlier bonuses.
            Coins = Coins + Coins;
        }
        else
        {
            PremiumLabel.text = string.Empty;
            PremiumLabel.gameObject.SetActive(false);
        }
        // The deaths line is always shown, even with zero deaths.
        DeathsLabel.text = "[EAAB22]{SKULL} x " + Myt.TotalDepths + ":[-] -" + (Myt.TotalDepths * Myt.DeathCost).ToString() + " {S}";
        DeathsLabel.gameObject.SetActive(true);
        Coins = Coins - Myt.TotalDepths * Myt.DeathCost;
        // A negative total is shown as 0, but Coins itself keeps its negative value.
        TotalLabel.text = "[EAAB22]=[-] " + ((Coins <= 0) ? 0 : Coins).ToString() + " {S}";
        TotalLabel.gameObject.SetActive(true);

        // The grid is shown only after a reply without error has been parsed and every label
        // filled.
        GRID.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unity calls this after a scene loads. Starting the coroutine by its name lets
    /// StopCoroutine("LoadResults") stop it.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        StartCoroutine("LoadResults");

        // Runs alongside LoadResults. On a successful sign-in the player's team counts a round, and
        // a win when that team won.
        PlayGamesPlatform.Instance.Authenticate(delegate(bool success)
        {
            if (success)
            {
                // Reported at 100% on every successful sign-in, whatever the round's outcome.
                PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_DIRTY_HUNTER_ID", 100.0, null);
                if (GlobalScript.LastTeam == 0)
                    PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_RED_DILETTANTE_ID", 1, null);
                if (GlobalScript.LastTeam == 1)
                    PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_BLUE_DILETTANTE_ID", 1, null);
                // The winner achievements read LastWinTeam as it stands when this callback runs.
                if (GlobalScript.LastTeam == 0 && GlobalScript.LastWinTeam == 0)
                    PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_RED_WINNER_ID", 1, null);
                if (GlobalScript.LastTeam == 1 && GlobalScript.LastWinTeam == 1)
                    PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_BLUE_WINNER_ID", 1, null);
                // Reported when GlobalScript.XPsRate is above 2.
                if (GlobalScript.XPsRate > 2)
                    PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ACE_ID", 100.0, null);
            }
        });
    }
}
