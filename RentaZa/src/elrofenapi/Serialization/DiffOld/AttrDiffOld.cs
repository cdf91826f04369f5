/*
 * Records one differing attribute by its descriptor and the positions where it sits in the A and B
 * streams.
 */
using RentaZa.Serialization.Desc;

namespace RentaZa.Serialization.DiffOld;

public class AttrDiffOld
{
    public AttrDesc AttrDesc { get; }
    public long AStreamPos { get; }
    public long BStreamPos { get; }

    public AttrDiffOld(long aStreamPos, long bStreamPos, AttrDesc attrDesc)
    {
        AStreamPos = aStreamPos;
        BStreamPos = bStreamPos;
        AttrDesc = attrDesc;
    }
}
