/*
 * Pairs a segment type, cast from an int, with a string that starts empty.
 */
using System;

[Serializable]
public class SegmentSaveData
{
    public SegmentType Type;
    public string DimensionSet;

    public SegmentSaveData(int type)
    {
        Type = (SegmentType)type;
        DimensionSet = string.Empty;
    }
}
