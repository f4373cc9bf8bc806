/*
 * One SlotStore line as parsed by LoadLocalGameData, in the line's field order. IsOpenedSlot is
 * derived by that method, not read from the line.
 */
using System;

[Serializable]
public class SlotStoreFileRec
{
    public string Name;
    public string Caption;
    public string PackName;
    public string SceneName;
    public int OpenSlotCredits;
    public int SpinRandMin;
    public int SpinRandMax;
    public int MaxLines;
    public int ChanceScatterInBonus;
    public bool IsOpenedSlot;
}
