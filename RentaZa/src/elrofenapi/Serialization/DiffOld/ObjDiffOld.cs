/*
 * Records one differing object by its positions in the A and B streams, with its attribute
 * differences collected in Diffs.
 */
using System.Collections.Generic;

namespace RentaZa.Serialization.DiffOld;

public class ObjDiffOld
{
    public long AStreamPos { get; }
    public long BStreamPos { get; }
    public List<AttrDiffOld> Diffs { get; } = new List<AttrDiffOld>();

    public ObjDiffOld(long aStreamPos, long bStreamPos)
    {
        AStreamPos = aStreamPos;
        BStreamPos = bStreamPos;
    }
}
