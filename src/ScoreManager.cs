using System.Collections;
using UnityEngine;

public class ScoreManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned through GGUtils.SetInstance in Awake, so other scripts should not read it before
    /// Awake has run.
    /// </summary>
    public static ScoreManager Instance;                        // The local reference to the instance
    
    #region Match Score
    public class PlayerHistory
    {
        public int Lines = 0;
        public int MatchesWon = 0;
        public int MatchesLost = 0;
        public int MatchesTied = 0;
    }
    #endregion
    
    #region Score Stats
    
    /// <summary>
    /// The values double as player indexes: casting 0 or 1 gives P1Win or P2Win, and the negative
    /// values mark no winner.
    /// </summary>
    public enum MatchResult
    {
        None = -2,
        Tie = -1,
        P1Win = 0,
        P2Win = 1,
    }

    /// <summary>
    /// Round arrays are sized [player, round] for three rounds, so a fourth NewRound would index
    /// out of range.
    /// </summary>
    public class MatchStats
    {
        public string[] PlayerName = new string[2];
        public AIDifficulty Difficulty;
        
        // Multiclears
        public int[,] RoundMulticlears = new int[2,3];
        public int[] Multiclears = new int[2];
        
        // Bonus Power
        public int[,] RoundBonusPower = new int[2,3];
        public int[] BonusPower = new int[2];
        
        // Targets
        public int[,] RoundTargets = new int[2,3];
        public int[] Targets = new int[2];
        
        // Lines
        public int[,] RoundLines = new int[2,3];
        public int[] Destroys = new int[2];
        
        // Destroys
        public int[,] RoundDestroys = new int[2,3];
        public int[] Lines = new int[2];
        
        // Scores
        public int[,] RoundScore = new int[2,3];
        public int[] Score = new int[2];
        public int[] TargetScore = new int[2];
        /// <summary>
        /// UpdateMatchResult treats two round wins as the end of the match.
        /// </summary>
        public int[] RoundsWon = new int[2];
        
        public float[] RoundTime = new float[3];
        public MatchResult[] RoundWinner = new MatchResult[3];

        public MatchResult Result;
    }
    
    #endregion

    #region Round Data

    /// <summary>
    /// Replaced by a new instance in ResetScore; anything holding the old reference keeps seeing
    /// the finished match.
    /// </summary>
    [HideInInspector] public MatchStats CurrentMatch = new MatchStats();
    /// <summary>
    /// The newest finished match sits on top, which is what GetLastMatch returns.
    /// </summary>
    [HideInInspector] public Stack MatchHistory = new Stack();
    [HideInInspector] public PlayerHistory[] PlayerStats = new PlayerHistory[2];
    
    /// <summary>
    /// One-based once NewRound has run; every Round-1 index throws while it is still 0 after
    /// ResetScore.
    /// </summary>
    private int Round; // The current round of the match.

    #endregion
    
    #region Score Settings
    
    public int TechBonusValue = 15000;          // The score bonus for clearing the entire board of garbage
    public int DestroyValue = 2000;             // The score bonus for destroying an attack piece
    public int TargetValue = 100;               // The score bonus for targeting an opponent
    public int LineValue = 500;                 // The score bonus for clearing a line
    
    public bool DumpMatchStats = true;          // Print Match Stats after each match

    private SelectionInformation SelectionInfo; // Selection Information Needed for Names
    /// <summary>
    /// Kept so the difficulty can be reassigned to CurrentMatch when the AI information event
    /// arrives.
    /// </summary>
    private AIDifficulty DifficultyInfo;        // Only set if AI had to be enabled

    #endregion
    
    #region Unity Functions
    
    private void Awake() 
    {
        GGUtils.SetInstance(ref ScoreManager.Instance, this);
        EventSystem.Connect(Game.GameSession, GameEvents.Board.LineClear, OnLinesCleared);          // Listen for any lines clear events
        EventSystem.Connect(Game.GameSession, GameEvents.Board.FullBoardClear, OnFullBoardClear);   // Listen for any full board clears events
        EventSystem.Connect(Game.GameSession, GameEvents.Board.Attacked, OnAttacked);               // Listen for when a player attacks

        EventSystem.Connect(Game.GameSession, MenuEvents.SelectionInformation, OnSelectionInfo);    // Listen for when we enter a match
        EventSystem.Connect(Game.GameSession, MenuEvents.AIInformation, OnAIInfo);                  // Listen for when we enter a match
    }

    private void Start()
    {
        PlayerStats[0] = new PlayerHistory();           // Create Player History Stat
        PlayerStats[1] = new PlayerHistory();           // Create Player History Stat
    }

    #endregion
    
    #region Public Functions

    public string GetPlayerName(int player)
    {
        return CurrentMatch.PlayerName[player];
    }
    #endregion
    
    #region Private Functions


    void OnAIInfo(EventData evt)
    {
        // The cast gives null for any other event type, and reading Value then throws.
        DifficultyInfo = (evt as EventData<AIDifficulty>).Value;
        CurrentMatch.Difficulty = DifficultyInfo;
        UpdateNames();
    }
    
    void OnSelectionInfo(EventData evt)
    {
        SelectionInfo = (evt as EventData<SelectionInformation>).Value;
        UpdateNames();
    }

    void OnFullBoardClear(EventData evt)
    {
        int player = (evt as EventData<int>).Value;         // Get Player number from event
        
        // The score is applied half a second later by AddScoreLerp, not right here.
        AddScore(player, TechBonusValue);                   // Add the score
        EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.ScoreBonus, new ScoreEvent(player,"Tech Bonus"));
    }

    /// <summary>
    /// Single player names the second slot from the stored difficulty; otherwise names follow the
    /// controller assignments. Tutorial mode overrides both afterwards.
    /// </summary>
    void UpdateNames()
    {
        MatchStats Match = CurrentMatch;
        if(GameModeManager.Instance.Players == 1)
        {
            if(GameModeManager.Instance.IsAutoplayOn())
            {
                Match.PlayerName[0] = "Inferno Bot";
            }
            else
            {
                Match.PlayerName[0] = "Player 1";   
            }
            
            // If no AI information event has arrived yet, this uses the default AIDifficulty
            // value.
            Match.PlayerName[1] = Match.Difficulty.ToString() + " Bot";
        }
        else if(SelectionInfo != null)
        {
            // Slot i is named after the controller on side i (0 left, 1 right); a slot no controller
            // sits on keeps its previous name.
            for(int i = 0; i < 2; i++) 
            {
                if( SelectionInfo.Controller1 == (SelectionPosition)i ) 
                {
                    Match.PlayerName[i] = "Player 1";
                }
                else if( SelectionInfo.Controller2 == (SelectionPosition)i ) 
                {
                    Match.PlayerName[i] = "Player 2";
                }
                else if( SelectionInfo.Keyboard == (SelectionPosition)i )
                {
                    Match.PlayerName[i] = "Keyboard";
                }
            }
        }

        // Runs after both branches, so tutorial names and Vanilla difficulty always win.
        if(GameModeManager.Instance.InTutorial())
        {
            Match.PlayerName[0] = "Player 1";
            Match.Difficulty = AIDifficulty.Vanilla;
            
            Match.PlayerName[1] = Match.Difficulty.ToString() + " Bot";
        }
    }


    void OnAttacked(EventData evt)
    {
        if(CurrentMatch == null) 
        {
            return; // Abort if needed
        }

        AttackEvent attack = (AttackEvent)evt;

        // The points go to the opponent of attack.Player, and any value other than 0 maps to
        // player 0.
        int RemotePlayer = 0;                     // Set to 0 as base
        if(attack.Player == 0) RemotePlayer = 1;    // If it was set to zero, then we need to use 1 instead

        CurrentMatch.Targets[RemotePlayer] += attack.TargetedCount;         // Increment Players Target Hits
        // Throws if no round has been started, because Round-1 would be -1.
        CurrentMatch.RoundTargets[RemotePlayer, Round-1] +=  attack.TargetedCount;
        
        CurrentMatch.Destroys[RemotePlayer] += attack.DestroyedCount;       // Increment the Players Destroy Hits
        CurrentMatch.RoundDestroys[RemotePlayer, Round-1] +=  attack.DestroyedCount;
        
        // Worked example: 3 targets and 1 destroy give 3*100 + 1*2000 = 2300.
        int scoreToAdd = attack.TargetedCount * TargetValue;                // Compute the score bonus
        scoreToAdd += attack.DestroyedCount * DestroyValue;                 // Compute the score bonus
        AddScore(RemotePlayer, scoreToAdd);
    }
    
    void OnLinesCleared(EventData evt)
    {
        if(CurrentMatch == null) 
        {
            return; // Abort if needed
        }

        LineClearEvent ClearInfo = (LineClearEvent)evt;                                 // Cast the event data to the correct type
        
        CurrentMatch.Lines[ClearInfo.Player] += ClearInfo.Lines;                        // Add the lines cleared to the score
        CurrentMatch.RoundLines[ClearInfo.Player, Round-1] += ClearInfo.Lines;

        // A bonus above zero counts as one multiclear, however large it is.
        if(ClearInfo.Bonus > 0)
        {
            CurrentMatch.RoundMulticlears[ClearInfo.Player, Round-1]++;                
            CurrentMatch.Multiclears[ClearInfo.Player]++;
            CurrentMatch.RoundBonusPower[ClearInfo.Player, Round-1] += ClearInfo.Bonus;
            CurrentMatch.BonusPower[ClearInfo.Player] += ClearInfo.Bonus;
        }
        

        if(ClearInfo.Bonus > 0) EventSystem.DispatchEvent(Game.GameSession, GameEvents.Player.ScoreBonus, new ScoreEvent(ClearInfo.Player,"Clear x" + ClearInfo.Lines));
        // Scored on Total, not Lines. At 500 per line, a Total of 4 gives 2000.
        int scoreToAdd = ClearInfo.Total * LineValue;                                   // Compute the score bonus
        AddScore(ClearInfo.Player, scoreToAdd);
    }

    #endregion
    
    #region Public Functions

    public MatchStats GetLastMatch()
    {
        if(MatchHistory.Count == 0) return null;
        return (MatchStats)MatchHistory.Peek();
    }

    public void AddScore(int player, int score, bool playSFX = false)
    {
        // Each call runs its own coroutine, so overlapping awards all add to TargetScore and the
        // tally catches up to the sum.
        StartCoroutine(AddScoreLerp(player, score, 1000, playSFX));
    }

    IEnumerator AddScoreLerp(int player, int score, int maxChunk = 1000, bool playSFX = false)
    {
        // The award stays with the match it was made in, even if ResetScore replaces
        // CurrentMatch during the delay.
        MatchStats match = CurrentMatch;
        // The delay comes before TargetScore changes, so for half a second neither Score nor
        // TargetScore includes the award.
        yield return new WaitForSeconds(0.5f);
        
        match.TargetScore[player] += score;

        // Score climbs toward TargetScore at most maxChunk per 0.05 s step. Example: 2300 arrives
        // as 1000, 1000, 300.
        while(match.Score[player] != match.TargetScore[player]) 
        {
            // A negative gap gives a negative toAdd, so the loop also counts down when TargetScore
            // is below Score.
            int toAdd = Mathf.Min(maxChunk, match.TargetScore[player] - match.Score[player]);
            match.Score[player] += toAdd;

            if (playSFX)
            {
                SoundManager.Instance.PlayOnce(SoundManager.Instance.ScoreTallyClip, "SFX");
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void SetScore(int player, int score)
    {
        // TargetScore moves with Score, so a tally does not pull Score back.
        CurrentMatch.Score[player] = score;
        CurrentMatch.TargetScore[player] = score;
    }

    /* Gets the winner of the current round */
    public int GetWinner()
    {
        // A round that is unset (None) or tied (Tie) is reported as player 0.
        int winner = (int)CurrentMatch.RoundWinner[Round-1];
        if (winner < 0)
        {
            winner = 0;
        }
        return winner;
    }

    /* Gets the total score (before any multipliers) for a player */
    public int GetTotalScore(int player)
    {
        return CurrentMatch.Score[player];
    }

    /* Gets the amount of rounds won by a player */
    public int GetRoundsWon(int player)
    {
        return CurrentMatch.RoundsWon[player];
    }

    /* Gets the total amount of lines cleared by a player */
    public int GetTotalLines(int player)
    {
        return CurrentMatch.Lines[player];
    }

    /* Gets the total amount of lines cleared by a player, but during the current round */
    public int GetRoundLines(int player)
    {
        return CurrentMatch.RoundLines[player, Round-1];
    }

    /* Gets the total amount of bonus power used by a player */
    public int GetTotalBonusPower(int player)
    {
        return CurrentMatch.BonusPower[player];
    }

    /* Gets the total amount of bonus power cleared by a player, but during the current round */
    public int GetRoundBonusPower(int player)
    {
        return CurrentMatch.RoundBonusPower[player, Round-1];
    }
    
    /* Gets the total amount of multi-clears used by a player */
    public int GetTotalMulticlears(int player)
    {
        return CurrentMatch.Multiclears[player];
    }

    /* Gets the total amount of multi-clears cleared by a player, but during the current round */
    public int GetRoundMulticlears(int player)
    {
        return CurrentMatch.RoundMulticlears[player, Round-1];
    }
    
    /* Gets the total score earned by a player in the current round */
    public int GetRoundScore(int player)
    {
        return CurrentMatch.RoundScore[player, Round-1];
    }

    public float GetRoundTime()
    {
        if(CurrentMatch == null) return 0f;
        return CurrentMatch.RoundTime[Round-1];
    }

    public void AddRoundWin(int playerIndex, float roundTime)
    {
        // playerIndex must be 0 or 1, because it indexes RoundsWon and casts to P1Win or P2Win.
        CurrentMatch.RoundWinner[Round-1] = (MatchResult)playerIndex;
        CurrentMatch.RoundsWon[playerIndex]++;
        CurrentMatch.RoundTime[Round-1] = roundTime;
        // Each win is checked for the end of the match; once a player has two wins, a later call
        // records the match a second time.
        UpdateMatchResult();
    }

    public void NewRound()
    {
        Round++;
    }

    public int GetRound()
    {
        return Round;
    }

    public void EndRound(int playerIndex, int lines, int score)
    {
        CurrentMatch.Lines[playerIndex] += lines;
        // Adds to Score and TargetScore alike, so a tally does not pull it back.
        CurrentMatch.Score[playerIndex] += score;
        CurrentMatch.TargetScore[playerIndex] += score;
    }

    /// <summary>
    /// Builds the whole report into one Debug.Log entry; lines are labelled with PlayerName, which
    /// may be null.
    /// </summary>
    public void DumpMatch(MatchStats match)
    {
        string output = string.Empty;
        
        output += "Left Player Name: " + match.PlayerName[0] + "\n";
        output += "Right Player Name: " + match.PlayerName[1]+ "\n";
        
        output += "Difficulty: " + match.Difficulty+ "\n";
        
        for(int i = 0; i < 2; i++) // Bonus Powers
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" BonusPower: "+match.RoundBonusPower[i,j] + "\n";
            }
        }

        for(int i = 0; i < 2; i++)
        {
            output += match.PlayerName[i] + "  BonusPower: "+match.BonusPower[i] + "\n";
        }
        
        for(int i = 0; i < 2; i++) // Multiclears
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" Multiclears: "+match.RoundMulticlears[i,j] + "\n";
            }
        }

        for(int i = 0; i < 2; i++)
        {
            output += match.PlayerName[i] + "  Multiclears: "+match.Multiclears[i] + "\n";
        }
        
        for(int i = 0; i < 2; i++) // Targets
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" Targets: "+match.RoundTargets[i,j] + "\n";
            }
        }

        for(int i = 0; i < 2; i++)
        {
            output += match.PlayerName[i] + "  Targets: "+match.Targets[i] + "\n";
        }
        
        for(int i = 0; i < 2; i++) // Destories
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" Destroys: "+match.RoundDestroys[i,j] + "\n";
            }
        }

        for(int i = 0; i < 2; i++)
        {
            output += match.PlayerName[i] + "  Destroys: "+match.Destroys[i] + "\n";
        }
        
        for(int i = 0; i < 2; i++) // Lines
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" Lines: "+match.RoundLines[i,j] + "\n";
            }
        }

        // Labelled P1 and P2 rather than by name.
        for(int i = 0; i < match.Lines.Length; i++)
        {
            output += "P"+(i+1)+" Lines: "+match.Lines[i] + "\n";
        }
        
        for(int i = 0; i < 2; i++) // Scores
        {
            for(int j = 0; j < 3; j++)
            {
                output += match.PlayerName[i] + " Round"+(j+1)+" Score: "+match.RoundScore[i,j] + "\n";
            }
        }

        for(int i = 0; i < match.Score.Length; i++)
        {
            output += match.PlayerName[i] + "  Score: "+match.Score[i] + "\n";
        }

        for(int i = 0; i < match.RoundsWon.Length; i++)
        {
            output += match.PlayerName[i] + "  Round Wins: "+match.RoundsWon[i] + "\n";
        }

        for(int i = 0; i < match.RoundWinner.Length; i++)
        {
            output += "Round" + (i+1) + " Winner: " + match.RoundWinner[i] + "\n";
        }
        
        
        for(int i = 0; i < match.RoundTime.Length; i++)
        {
            output += "Round" + (i+1) + " Time: " + match.RoundTime[i] + "\n";
        }
        
        output += "Match Result: " + match.Result + "\n";
        

        Debug.Log(output);
    }

    public void ResetScore()
    {
        Round = 0;  // Reset the round incrementer
        
        // The name array and difficulty are carried into the new match, so names set before a
        // reset survive it.
        var names = CurrentMatch.PlayerName; // Store Names
        var diff = CurrentMatch.Difficulty; // Store Difficulty
        CurrentMatch = new MatchStats(); // Create a new Match
        CurrentMatch.Result = MatchResult.None;
        // A new array starts at 0, which is P1Win, so each round must be set to None explicitly.
        CurrentMatch.RoundWinner[0] = MatchResult.None;
        CurrentMatch.RoundWinner[1] = MatchResult.None;
        CurrentMatch.RoundWinner[2] = MatchResult.None;
        CurrentMatch.PlayerName = names; // Restore Names
        CurrentMatch.Difficulty = diff; // Restore Difficulty
    }
    #endregion

    #region Match History

    void UpdateMatchResult()
    {
        // First to two round wins ends the match; the tie branch only runs if both reach two.
        if(CurrentMatch.RoundsWon[0] >= 2 || CurrentMatch.RoundsWon[1] >= 2)
        {
            
            if (CurrentMatch.RoundsWon[0] > CurrentMatch.RoundsWon[1])
            {
                PlayerStats[0].MatchesWon++;
                PlayerStats[1].MatchesLost++;
                CurrentMatch.Result = MatchResult.P1Win;
            }
            else if (CurrentMatch.RoundsWon[0] < CurrentMatch.RoundsWon[1])
            {
                PlayerStats[0].MatchesLost++;
                PlayerStats[1].MatchesWon++;
                CurrentMatch.Result = MatchResult.P2Win;
            }
            else
            {
                PlayerStats[0].MatchesTied++;
                PlayerStats[1].MatchesTied++;
                CurrentMatch.Result = MatchResult.Tie;
            }
            
            // Lifetime line totals per player only accumulate when a match ends.
            PlayerStats[0].Lines += CurrentMatch.Lines[0];
            PlayerStats[1].Lines += CurrentMatch.Lines[1];
            
            if(DumpMatchStats) DumpMatch(CurrentMatch); 
            // The pushed object is the live CurrentMatch, so later changes still show in history
            // until ResetScore replaces it.
            MatchHistory.Push(CurrentMatch);    // Store the Match History
        }
    }

    #endregion
}

public class ScoreEvent :EventData
{
    public ScoreManager Score;
    public int Player;
    public string Name = string.Empty;
    
    /// <summary>
    /// This constructor leaves Player at 0 and Name empty.
    /// </summary>
    public ScoreEvent(ScoreManager score) 
    {
        Score = score;
    }

    public ScoreEvent(int player, string name)
    {
        Player = player; 
        Name = name;
    }
}
