/*
 * Implements ILottoGenerator for a single gate: it always reports a positive lottery result and
 * works out how long the player waits before the gate opens. WaitingTimeInHour looks up the gate's
 * chapter to find how many pieces are required and subtracts the value the progress controller
 * returns for that gate. It then charges 2 hours per remaining piece on top of a 6-hour base.
 */
using UnityEngine;

public class DragonLottoGenerator : ILottoGenerator
{
    private int gateId;
    private bool hasTutorial;

    public DragonLottoGenerator(int gateId)
    {
        this.gateId = gateId;
    }

    public bool GetLottoResult()
    {
        return true;
    }

    public int GetGateID()
    {
        return gateId;
    }

    public void SetTutorial(bool tutorial)
    {
        hasTutorial = tutorial;
    }

    public double WaitingTimeInHour()
    {
        int totalPieceNeeded = 0;
        
        int remainingNeededPiece = 0;
        double waitingTime = 0;
        AdventureData adventure = LevelDataManager.adventureData;
        
        // If no chapter has this gate, totalPieceNeeded stays 0.
        foreach (ChapterData chapter in adventure)
        {
            if (chapter.GateId == gateId)
            {
                totalPieceNeeded = chapter.NumberOfPassportRequired;
                break;
            }
        }
        remainingNeededPiece = totalPieceNeeded - UserProgressHandler.GetInstance().Controller.GetMapPieceNeededToPass(gateId);
        // For example, 5 required and a controller value of 2 leave 3 remaining, so the wait is 6
        // + 3 * 2 = 12 hours.
        waitingTime = 6 + remainingNeededPiece*2;

        // Debug builds and tutorial runs both replace the computed wait with a fixed 0.003 hours,
        // about 11 seconds.
        if (Debug.isDebugBuild)
        {
            waitingTime = 0.003f;
        }
        
        if(hasTutorial == true)
        {
            waitingTime = 0.003f;
        }

        return waitingTime;
    }
}
