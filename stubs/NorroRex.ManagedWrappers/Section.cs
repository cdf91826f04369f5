// Stand-in for NorroRex's native section engine (NorroRex.ManagedWrappers), which cannot be had here; it computes outlines/plates from the macro values.
// Computed macro codes: 1 rolled I/H (H, B, Tw, Tf, R), 101 welded I/H (B1, Tf1, H, Tw, B2, Tf2, EqI), 8 hot rolled CHS (D, T). Lengths in mm.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NorroRex.ManagedWrappers
{
    /// <summary>
    /// Turns an I/H or circular hollow section macro into a section object. Create checks the name,
    /// the macro code (1, 101 or 8), the value count and that every value is finite. BuildI or
    /// BuildCHS then checks the dimensions, traces the outline with PathBuilder and adds the
    /// centre-line plate segments and root-radius necks. They also add design values whose buckling
    /// curves follow from the height-to-width ratio, the flange thickness, the yield strength and
    /// the shaping method. Create then attaches the name record with its parameter text, the
    /// thickness tolerance type and the input stiffeners, which are kept but never placed. Every
    /// failure returns null and adds one line to problems.
    /// </summary>
    public interface ImStiffener
    {
        string Name { get; }

        /// <summary>ID of the plate segment the stiffener sits on (set by the engine; 0 here: the computed macros have no stiffener slots).</summary>
        int PlateSegmentID { get; }

        /// <summary>ID of the stiffener itself, unique among plate segment and stiffener IDs (set by the engine; 0 here).</summary>
        int GetID();
    }

    public sealed class mEdgeStiffener : ImStiffener
    {
        private mEdgeStiffener()
        {
        }

        public static mEdgeStiffener Create(string name, WrappedConstants.EdgeStiffnerType type, WrappedConstants.PlateBucklingType bucklingType, IEnumerable<float> radiuses, IEnumerable<float> lengths, IEnumerable<float> anglesDeg)
        {
            return new mEdgeStiffener
            {
                Name = name ?? "",
                Type = type,
                BucklingType = bucklingType,
                Radiuses = radiuses?.ToList() ?? new List<float>(),
                Lengths = lengths?.ToList() ?? new List<float>(),
                Angles = anglesDeg?.ToList() ?? new List<float>()
            };
        }

        public string Name { get; private set; }
        public WrappedConstants.EdgeStiffnerType Type { get; private set; }
        public WrappedConstants.PlateBucklingType BucklingType { get; private set; }
        public List<float> Radiuses { get; private set; }
        public List<float> Lengths { get; private set; }
        public List<float> Angles { get; private set; }

        /// <summary>True if the stiffener sits at the start (A) of its plate segment's edge, false at its end (B).</summary>
        public bool FromA { get; }

        public int PlateSegmentID { get; }

        public int GetID()
        {
            return 0;
        }
    }

    public sealed class mIntermediateStiffener : ImStiffener
    {
        private mIntermediateStiffener()
        {
        }

        public static mIntermediateStiffener Create(string name, WrappedConstants.IntermediateStiffnerType type, WrappedConstants.eEnd distanceFrom, float distance, WrappedConstants.PlateSide plateSide, float diameter, float length, float height, float alphaDeg, float radius)
        {
            return new mIntermediateStiffener
            {
                Name = name ?? "",
                Type = type,
                DistanceFrom = distanceFrom,
                Distance = distance,
                PlateSideEnum = plateSide,
                Diameter = diameter,
                Length = length,
                Height = height,
                AlphaDeg = alphaDeg,
                Radius = radius,
                BucklingType = WrappedConstants.PlateBucklingType.SectionDrafter_PlateCalcEff
            };
        }

        public string Name { get; private set; }
        public WrappedConstants.IntermediateStiffnerType Type { get; private set; }
        public WrappedConstants.eEnd DistanceFrom { get; private set; }
        public float Distance { get; private set; }
        public WrappedConstants.PlateSide PlateSideEnum { get; private set; }
        public float Diameter { get; private set; }
        public float Length { get; private set; }
        public float Height { get; private set; }
        public float AlphaDeg { get; private set; }
        public float Radius { get; private set; }

        public WrappedConstants.PlateBucklingType BucklingType { get; private set; }

        public int PlateSegmentID { get; }

        public int GetID()
        {
            return 0;
        }
    }

    /// <summary>The engine makes none: the macros it computes have no stiffener slots.</summary>
    public sealed class mDesignStiffener
    {
        private mDesignStiffener()
        {
        }

        public List<int> PlateSegmentIDs1 { get; } = new List<int>();
        public List<int> PlateSegmentIDs2 { get; } = new List<int>();
        public int SupportedPlateID { get; } = -1;
        public int WebPlateID { get; } = -1;
        public float Hw { get; }
        public WrappedConstants.TredMethod AutoCalculate { get; } = WrappedConstants.TredMethod.DesignStiffener_Tred_Auto_SigmaCr;
        public double SigmaCr_N { get; }
        public double SigmaCr_M { get; }
        public double K_N { get; }
        public double K_M { get; }
        public WrappedConstants.DesignStiffenerType Type { get; } = WrappedConstants.DesignStiffenerType.INVALID;
    }

    public sealed class mDBSection
    {
        internal mDBSection()
        {
        }

        public string Name { get; internal set; }
        public WrappedConstants.SectionType Type { get; internal set; }

        /// <summary>The macro's short name: "IH", "WI" or "CHS".</summary>
        public string SubType { get; internal set; }
        public string Origin { get; internal set; }

        /// <summary>"MacroCode=...; nick=value; ..." as the library's SectionMacroParameterHelper writes it.</summary>
        public string Parameters { get; internal set; }
    }

    /// <summary>A plate of the plate model: its centre line, thickness and buckling treatment.</summary>
    public sealed class mcDPSPlateSegment
    {
        internal mcDPSPlateSegment(int id, mcsEdge edge, double thickness, WrappedConstants.PlateBucklingType bucklingType)
        {
            ID = id;
            pEdge = edge;
            Thickness = (float)thickness;
            Eccentricity = WrappedConstants.PlateEccentricity.Center;
            BucklingTypes = new List<WrappedConstants.PlateBucklingType> { bucklingType };
        }

        public int ID { get; }

        /// <summary>Centre line (Eccentricity Center) of the plate.</summary>
        public mcsEdge pEdge { get; }

        public float Thickness { get; }
        public WrappedConstants.PlateEccentricity Eccentricity { get; }
        public List<WrappedConstants.PlateBucklingType> BucklingTypes { get; }
    }

    public sealed class mDBSecDraft_Section
    {
        internal mDBSecDraft_Section()
        {
        }

        public WrappedConstants.SecDraft_SectionType Type { get; internal set; }
        public double DrawingOrigo_X { get; internal set; }
        public double DrawingOrigo_Y { get; internal set; }
    }

    /// <summary>The rolling root radius joining a web to its flange plates.</summary>
    public sealed class mRolledNeck
    {
        private readonly int _webID;
        private readonly List<int> _flangeIDs;

        internal mRolledNeck(double radius, int webID, params int[] flangeIDs)
        {
            Radius = radius;
            _webID = webID;
            _flangeIDs = flangeIDs.ToList();
        }

        public double Radius { get; }

        public int GetWebID()
        {
            return _webID;
        }

        public List<int> GetFlangeIDs()
        {
            return new List<int>(_flangeIDs);
        }
    }

    public sealed class mDBSectionDesignParam_Steel
    {
        internal mDBSectionDesignParam_Steel()
        {
        }

        public WrappedConstants.DesignCode DesignCode_Strength { get; internal set; } = WrappedConstants.DesignCode.Standard_EN1993_1_1;
        public WrappedConstants.DesignCode DesignCode_GlobalBuckling { get; internal set; } = WrappedConstants.DesignCode.Standard_EN1993_1_1;
        public WrappedConstants.DesignCode DesignCode_LocalBuckling { get; internal set; } = WrappedConstants.DesignCode.Standard_EN1993_1_1;

        /// <summary>Flexural-torsional buckling (taken as the z-z curve, EN 1993-1-1 6.3.1.4).</summary>
        public WrappedConstants.BucklingCurve BucklingCurveX { get; internal set; }

        /// <summary>Flexural buckling about the strong (y-y) axis, EN 1993-1-1 Table 6.2.</summary>
        public WrappedConstants.BucklingCurve BucklingCurveY { get; internal set; }

        /// <summary>Flexural buckling about the weak (z-z) axis, EN 1993-1-1 Table 6.2.</summary>
        public WrappedConstants.BucklingCurve BucklingCurveZ { get; internal set; }

        /// <summary>Lateral torsional buckling, EN 1993-1-1 Table 6.5 (rolled/welded case) or Table 6.4 (general case).</summary>
        public WrappedConstants.BucklingCurve BucklingCurveLTB { get; internal set; }
        public WrappedConstants.BucklingCurve BucklingCurveLTB_Purlin { get; internal set; }
        public WrappedConstants.eLTB_CalcMode LTB_CalcMode { get; internal set; }
        public WrappedConstants.SectionGeometryClosedness SectionType { get; internal set; }
        public WrappedConstants.eSectionShape SectionShape { get; internal set; }
        public WrappedConstants.eShapingMethod ShapingMethod { get; internal set; }

        /// <summary>Section depth used in design (total height; outer diameter for a CHS), mm.</summary>
        public float Hd { get; internal set; }
        public WrappedConstants.eThicknessToleranceType ThicknessToleranceType { get; internal set; }

        /// <summary>Thickness tolerance of cold formed sheets (EN 1993-1-3 3.2.4); 0 for these rolled/welded shapes.</summary>
        public float ThicknessToleranceValue { get; internal set; }

        /// <summary>Number of 90 degree bends of a cold formed section (EN 1993-1-3 3.2.2); 0 here.</summary>
        public float NumberOf90DegreeFoldings { get; internal set; }

        internal List<int> ShearY = new List<int>();
        internal List<int> ShearZ = new List<int>();
        internal List<int> TopFlange = new List<int>();
        internal List<int> BottomFlange = new List<int>();

        /// <summary>Plates taking shear (and shear buckling) parallel to the width.</summary>
        public List<int> GetShearY_PlateSegmentIDs()
        {
            return new List<int>(ShearY);
        }

        /// <summary>Plates taking shear (and shear buckling) parallel to the height.</summary>
        public List<int> GetShearZ_PlateSegmentIDs()
        {
            return new List<int>(ShearZ);
        }

        public List<int> GetTopFlangePlateIDs()
        {
            return new List<int>(TopFlange);
        }

        public List<int> GetBottomFlangePlateIDs()
        {
            return new List<int>(BottomFlange);
        }
    }

    public sealed class mcDPSSection
    {
        internal mcDPSSection()
        {
        }

        internal mDBSection DBSection;
        internal mcsPoly Outline;
        internal List<mcDPSPlateSegment> Plates = new List<mcDPSPlateSegment>();
        internal List<mRolledNeck> Necks = new List<mRolledNeck>();
        internal mDBSecDraft_Section SecDraft;
        internal mDBSectionDesignParam_Steel DesignParam;
        internal List<ImStiffener> Stiffeners = new List<ImStiffener>();

        /// <summary>The outline and its holes are closed loops of positive area.</summary>
        public bool IsGeometryCheckSuccesful()
        {
            return Outline != null && Outline.IsClosed() && Outline.Area() > 0d;
        }

        public mDBSection GetDBSection()
        {
            return DBSection;
        }

        public IList<mcDPSPlateSegment> GetPlateSegmentList()
        {
            return Plates.AsReadOnly();
        }

        public mDBSecDraft_Section GetDBSecDraft_Section()
        {
            return SecDraft;
        }

        public IList<mRolledNeck> GetRolledNeckList()
        {
            return Necks.AsReadOnly();
        }

        public mDBSectionDesignParam_Steel GetDBSectionDesignParam_Steel()
        {
            return DesignParam;
        }

        /// <summary>The input stiffeners, same count and order (nulls kept). The computed macros have no stiffener slots, so none is placed.</summary>
        public List<ImStiffener> GetStiffeners()
        {
            return new List<ImStiffener>(Stiffeners);
        }

        /// <summary>None: no stiffener is placed.</summary>
        public List<mDesignStiffener> GetDesignStiffeners()
        {
            return new List<mDesignStiffener>();
        }

        /// <summary>The outline. Coated steel gets the same outline: these shapes carry no coating allowance.</summary>
        public mcsPoly GetSectionPolygon(bool coated)
        {
            return Outline;
        }
    }

    public static class mcDPSSectionCreator
    {
        private const int RolledIorH = 1;
        private const int HotCHS = 8;
        private const int WeldedIorH = 101;

        /// <summary>
        /// Builds the section of a macro. Returns null and adds a line to <paramref name="problems"/> for an empty name, a macro code it
        /// does not compute or values that make no valid shape. <paramref name="createRotatedCopy"/> is not computed (ignored).
        /// </summary>
        public static mcDPSSection Create(int macroCode, float[] data, string name, WrappedConstants.eShapingMethod shapingMethod, string origin,
            WrappedConstants.SectionType sectionType, WrappedConstants.eThicknessToleranceType thicknessToleranceType, bool createRotatedCopy,
            float fy, ref string problems, List<ImStiffener> stiffeners)
        {
            if (string.IsNullOrEmpty(name))
            {
                AddProblem(ref problems, "The section needs a name.");
                return null;
            }
            int count = macroCode == RolledIorH ? 5 : macroCode == WeldedIorH ? 7 : macroCode == HotCHS ? 2 : -1;
            if (count < 0)
            {
                AddProblem(ref problems, "Section macro code " + macroCode + " is not computed by this section engine (computed: 1 rolled I/H, 8 hot rolled CHS, 101 welded I/H).");
                return null;
            }
            if (data == null || data.Length != count)
            {
                AddProblem(ref problems, "Section macro code " + macroCode + " needs " + count + " values, got " + (data == null ? "none" : data.Length.ToString(CultureInfo.InvariantCulture)) + ".");
                return null;
            }
            if (data.Any(v => float.IsNaN(v) || float.IsInfinity(v)))
            {
                AddProblem(ref problems, "Section macro values must be finite numbers.");
                return null;
            }

            mcDPSSection section;
            string reason;
            switch (macroCode)
            {
                case RolledIorH:
                    section = BuildI(data[1], data[3], data[0], data[2], data[1], data[3], data[4], true, false, shapingMethod, fy, out reason);
                    break;
                case WeldedIorH:
                    section = BuildI(data[0], data[1], data[2], data[3], data[4], data[5], 0d, false, data[6] != 0f, shapingMethod, fy, out reason);
                    break;
                default:
                    section = BuildCHS(data[0], data[1], shapingMethod, fy, out reason);
                    break;
            }
            if (section == null)
            {
                AddProblem(ref problems, reason);
                return null;
            }

            section.DBSection = new mDBSection
            {
                Name = name,
                Type = sectionType,
                SubType = macroCode == RolledIorH ? "IH" : macroCode == WeldedIorH ? "WI" : "CHS",
                Origin = origin ?? "",
                Parameters = ParametersString(macroCode, data)
            };
            section.DesignParam.ThicknessToleranceType = thicknessToleranceType;
            if (stiffeners != null)
                section.Stiffeners.AddRange(stiffeners);
            return section;
        }

        private static string N(double value)
        {
            return ((float)value).ToString(CultureInfo.InvariantCulture);
        }

        private static void AddProblem(ref string problems, string text)
        {
            problems = string.IsNullOrEmpty(problems) ? text : problems + Environment.NewLine + text;
        }

        /// <summary>Same text as the library's SectionMacroParameterHelper.GetParametersString with the parameter nicks.</summary>
        private static string ParametersString(int macroCode, float[] data)
        {
            string[] nicks;
            string code;
            switch (macroCode)
            {
                case RolledIorH:
                    code = "eRolledIorH_1";
                    nicks = new[] { "H", "B", "Tw", "Tf", "R" };
                    break;
                case WeldedIorH:
                    code = "eWeldedIorH_101";
                    nicks = new[] { "B1", "Tf1", "H", "Tw", "B2", "Tf2", "EqI" };
                    break;
                default:
                    code = "eHotCHS_8";
                    nicks = new[] { "D", "T" };
                    break;
            }
            string text = string.Format("MacroCode={0}; ", code);
            for (int i = 0; i < nicks.Length; i++)
                text += string.Format("{0}={1}; ", nicks[i], data[i]);
            return text;
        }

        /// <summary>
        /// I/H with top flange b1 x tf1, bottom flange b2 x tf2, total height h, web tw, root radius r (0: none), all centred on the web.
        /// Plates 1/2: top flange left/right outstand, 3: web, 4/5: bottom flange left/right outstand; centre lines run from the web outwards.
        /// </summary>
        private static mcDPSSection BuildI(double b1, double tf1, double h, double tw, double b2, double tf2, double r, bool rolled, bool equivalentRolled,
            WrappedConstants.eShapingMethod shapingMethod, float fy, out string reason)
        {
            reason = null;
            if (h <= 0d || b1 <= 0d || b2 <= 0d || tw <= 0d || tf1 <= 0d || tf2 <= 0d || r < 0d)
                reason = "I/H section: height, flange widths and thicknesses and web thickness must be positive, the root radius not negative.";
            else if (tw >= Math.Min(b1, b2))
                reason = "I/H section: the web (" + N(tw) + ") must be thinner than the flange width (" + N(Math.Min(b1, b2)) + ").";
            else if (tf1 + tf2 >= h)
                reason = "I/H section: the flanges (" + N(tf1 + tf2) + ") leave no web within the height (" + N(h) + ").";
            else if (tw / 2d + r > Math.Min(b1, b2) / 2d + 1e-9)
                reason = "I/H section: the root radius (" + N(r) + ") does not fit on the flange beside the web.";
            else if (tf1 + tf2 + 2d * r > h + 1e-9)
                reason = "I/H section: the root radii (" + N(r) + ") do not fit along the web.";
            if (reason != null)
                return null;

            double top = h / 2d;
            double bottom = -h / 2d;
            double a = tw / 2d;

            var path = new PathBuilder(-b2 / 2d, bottom);
            path.LineTo(b2 / 2d, bottom);
            path.LineTo(b2 / 2d, bottom + tf2);
            path.LineTo(a + r, bottom + tf2);
            path.ArcTo(a, bottom + tf2 + r, a + r, bottom + tf2 + r, true);
            path.LineTo(a, top - tf1 - r);
            path.ArcTo(a + r, top - tf1, a + r, top - tf1 - r, true);
            path.LineTo(b1 / 2d, top - tf1);
            path.LineTo(b1 / 2d, top);
            path.LineTo(-b1 / 2d, top);
            path.LineTo(-b1 / 2d, top - tf1);
            path.LineTo(-a - r, top - tf1);
            path.ArcTo(-a, top - tf1 - r, -a - r, top - tf1 - r, true);
            path.LineTo(-a, bottom + tf2 + r);
            path.ArcTo(-a - r, bottom + tf2, -a - r, bottom + tf2 + r, true);
            path.LineTo(-b2 / 2d, bottom + tf2);
            path.LineTo(-b2 / 2d, bottom);

            // the welded section "calculated as an equivalent hot rolled I" (EqI) takes the rolled treatment in design
            bool designAsRolled = rolled || equivalentRolled;
            WrappedConstants.PlateBucklingType buckling = designAsRolled
                ? WrappedConstants.PlateBucklingType.SectionDrafter_PlateCalcEff_Rolled
                : WrappedConstants.PlateBucklingType.SectionDrafter_PlateCalcEff_Welded;
            double yt = top - tf1 / 2d;
            double yb = bottom + tf2 / 2d;
            var section = new mcDPSSection { Outline = new mcsPoly(path.Edges) };
            section.Plates.Add(new mcDPSPlateSegment(1, new mcsLine(0d, yt, -b1 / 2d, yt), tf1, buckling));
            section.Plates.Add(new mcDPSPlateSegment(2, new mcsLine(0d, yt, b1 / 2d, yt), tf1, buckling));
            section.Plates.Add(new mcDPSPlateSegment(3, new mcsLine(0d, yb, 0d, yt), tw, buckling));
            section.Plates.Add(new mcDPSPlateSegment(4, new mcsLine(0d, yb, -b2 / 2d, yb), tf2, buckling));
            section.Plates.Add(new mcDPSPlateSegment(5, new mcsLine(0d, yb, b2 / 2d, yb), tf2, buckling));
            if (r > 0d)
            {
                section.Necks.Add(new mRolledNeck(r, 3, 1, 2));
                section.Necks.Add(new mRolledNeck(r, 3, 4, 5));
            }
            section.SecDraft = new mDBSecDraft_Section
            {
                Type = rolled ? WrappedConstants.SecDraft_SectionType.SecDraft_GeneralShape : WrappedConstants.SecDraft_SectionType.SecDraft_GeneralPlate
            };

            // EN 1993-1-1 Table 6.2 (flexural buckling) and Table 6.5 (lateral torsional buckling, rolled/welded case)
            double b = Math.Max(b1, b2);
            double tf = Math.Max(tf1, tf2);
            WrappedConstants.BucklingCurve curveY, curveZ, curveLTB;
            if (designAsRolled)
            {
                bool s460 = fy >= 460f;
                if (h / b > 1.2d && tf <= 40d)
                {
                    curveY = s460 ? WrappedConstants.BucklingCurve.BucklingCurve_A0 : WrappedConstants.BucklingCurve.BucklingCurve_A;
                    curveZ = s460 ? WrappedConstants.BucklingCurve.BucklingCurve_A0 : WrappedConstants.BucklingCurve.BucklingCurve_B;
                }
                else if (tf <= 100d)
                {
                    curveY = s460 ? WrappedConstants.BucklingCurve.BucklingCurve_A : WrappedConstants.BucklingCurve.BucklingCurve_B;
                    curveZ = s460 ? WrappedConstants.BucklingCurve.BucklingCurve_A : WrappedConstants.BucklingCurve.BucklingCurve_C;
                }
                else
                {
                    curveY = s460 ? WrappedConstants.BucklingCurve.BucklingCurve_C : WrappedConstants.BucklingCurve.BucklingCurve_D;
                    curveZ = curveY;
                }
                curveLTB = h / b <= 2d ? WrappedConstants.BucklingCurve.BucklingCurve_B : WrappedConstants.BucklingCurve.BucklingCurve_C;
            }
            else
            {
                curveY = tf <= 40d ? WrappedConstants.BucklingCurve.BucklingCurve_B : WrappedConstants.BucklingCurve.BucklingCurve_C;
                curveZ = tf <= 40d ? WrappedConstants.BucklingCurve.BucklingCurve_C : WrappedConstants.BucklingCurve.BucklingCurve_D;
                curveLTB = h / b <= 2d ? WrappedConstants.BucklingCurve.BucklingCurve_C : WrappedConstants.BucklingCurve.BucklingCurve_D;
            }

            section.DesignParam = new mDBSectionDesignParam_Steel
            {
                DesignCode_LocalBuckling = !designAsRolled ? WrappedConstants.DesignCode.Standard_EN1993_1_5 : WrappedConstants.DesignCode.Standard_EN1993_1_1,
                BucklingCurveX = curveZ,
                BucklingCurveY = curveY,
                BucklingCurveZ = curveZ,
                BucklingCurveLTB = curveLTB,
                BucklingCurveLTB_Purlin = curveLTB,
                LTB_CalcMode = WrappedConstants.eLTB_CalcMode.LTB_RolledWelded,
                SectionType = WrappedConstants.SectionGeometryClosedness.SectionType_Open,
                SectionShape = rolled ? WrappedConstants.eSectionShape.SectionShape_ParallelFlanged_I : WrappedConstants.eSectionShape.SectionShape_Welded_I,
                ShapingMethod = shapingMethod != WrappedConstants.eShapingMethod.INVALID ? shapingMethod
                    : rolled ? WrappedConstants.eShapingMethod.ShapingMethod_HotRolled : WrappedConstants.eShapingMethod.ShapingMethod_Welded,
                Hd = (float)h
            };
            section.DesignParam.ShearY.AddRange(new[] { 1, 2, 4, 5 });
            section.DesignParam.ShearZ.Add(3);
            section.DesignParam.TopFlange.AddRange(new[] { 1, 2 });
            section.DesignParam.BottomFlange.AddRange(new[] { 4, 5 });
            return section;
        }

        /// <summary>Circular hollow section of outer diameter d and wall t; plate 1 is the full circle of the wall's mid line.</summary>
        private static mcDPSSection BuildCHS(double d, double t, WrappedConstants.eShapingMethod shapingMethod, float fy, out string reason)
        {
            reason = null;
            if (d <= 0d || t <= 0d)
                reason = "CHS: diameter and thickness must be positive.";
            else if (d - 2d * t <= 0d)
                reason = "CHS: the inner diameter (" + N(d - 2d * t) + ") must be positive: thickness below half the diameter.";
            if (reason != null)
                return null;

            bool coldFormed = shapingMethod == WrappedConstants.eShapingMethod.ShapingMethod_ColdFormed
                || shapingMethod == WrappedConstants.eShapingMethod.ShapingMethod_PressBroken
                || shapingMethod == WrappedConstants.eShapingMethod.ShapingMethod_OtherColdFormed;
            var hole = new mcsPoly(new List<mcsEdge> { mcsArc.Circle(0d, 0d, d / 2d - t, true) });
            var section = new mcDPSSection
            {
                Outline = new mcsPoly(new List<mcsEdge> { mcsArc.Circle(0d, 0d, d / 2d, false) }, new List<mcsPoly> { hole })
            };
            section.Plates.Add(new mcDPSPlateSegment(1, mcsArc.Circle(0d, 0d, (d - t) / 2d, false), t,
                coldFormed ? WrappedConstants.PlateBucklingType.SectionDrafter_PlateCalcEff : WrappedConstants.PlateBucklingType.SectionDrafter_PlateCalcEff_Rolled));
            section.SecDraft = new mDBSecDraft_Section { Type = WrappedConstants.SecDraft_SectionType.SecDraft_GeneralShape };

            // EN 1993-1-1 Table 6.2: hot finished a (a0 for S460), cold formed c; Table 6.4 "other cross-sections" d for LTB
            WrappedConstants.BucklingCurve curve = coldFormed ? WrappedConstants.BucklingCurve.BucklingCurve_C
                : fy >= 460f ? WrappedConstants.BucklingCurve.BucklingCurve_A0 : WrappedConstants.BucklingCurve.BucklingCurve_A;
            section.DesignParam = new mDBSectionDesignParam_Steel
            {
                BucklingCurveX = curve,
                BucklingCurveY = curve,
                BucklingCurveZ = curve,
                BucklingCurveLTB = WrappedConstants.BucklingCurve.BucklingCurve_D,
                BucklingCurveLTB_Purlin = WrappedConstants.BucklingCurve.BucklingCurve_D,
                LTB_CalcMode = WrappedConstants.eLTB_CalcMode.LTB_GeneralCase,
                SectionType = WrappedConstants.SectionGeometryClosedness.SectionType_Closed,
                SectionShape = WrappedConstants.eSectionShape.SectionShape_CHS,
                ShapingMethod = shapingMethod != WrappedConstants.eShapingMethod.INVALID ? shapingMethod : WrappedConstants.eShapingMethod.ShapingMethod_HotRolled,
                Hd = (float)d
            };
            section.DesignParam.ShearY.Add(1);
            section.DesignParam.ShearZ.Add(1);
            return section;
        }

        /// <summary>Walks a closed outline, dropping zero-length lines and zero-radius arcs.</summary>
        private sealed class PathBuilder
        {
            private double _x, _y;

            public PathBuilder(double x, double y)
            {
                _x = x;
                _y = y;
            }

            public List<mcsEdge> Edges { get; } = new List<mcsEdge>();

            public void LineTo(double x, double y)
            {
                if (Math.Abs(x - _x) > 1e-9 || Math.Abs(y - _y) > 1e-9)
                    Edges.Add(new mcsLine(_x, _y, x, y));
                _x = x;
                _y = y;
            }

            public void ArcTo(double x, double y, double cx, double cy, bool clockwise)
            {
                if (Math.Abs(x - _x) > 1e-9 || Math.Abs(y - _y) > 1e-9)
                    Edges.Add(mcsArc.Between(_x, _y, x, y, cx, cy, clockwise));
                _x = x;
                _y = y;
            }
        }
    }
}
