/*
 * Models a steel cross-section as a shape code plus an ordered list of float dimensions, with
 * optional cold-formed stiffeners held in fixed slots. An abstract base owns the code, the
 * dimension array, a reference to the owning Section and a fixed-size stiffener reference list.
 * Each sealed subclass maps named dimension and stiffener properties onto fixed indexes of those
 * shared stores. Loading starts from a SectionMacroProxy: DeserializeDerived checks that the proxy
 * is filled, DeserializeSectionMacroManual handles two codes itself and hands every other code to
 * the DeserializeSectionMacro switch, and that switch calls the chosen subclass's proxy
 * constructor, which copies data, identity and stiffeners back in. Saving goes the other way
 * through Serialize.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Sections;
using NorroRex.Serialization;
using RentaZa.ModelObjects.Sections.RCMacro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{
    /// <summary>
    /// Base for every shape macro. A subclass passes its code, a data array sized to its parameter
    /// count and, for stiffened shapes, the number of stiffener slots its properties index into.
    /// </summary>
    public abstract class SectionMacro : ModelObject
    {
        #region private data members

        /// <summary>
        /// Link to the section this macro belongs to. It is created as an owned-by reference in the
        /// private constructor and is read and written only through the Section property.
        /// </summary>
        private readonly ModelObject.ModObjRef<Section> _section;
        /// <summary>
        /// Stiffener slots, sized once at construction. Outside code sees them read-only through
        /// Stiffeners and writes them only via SetStiffenerAt, so a subclass's fixed slot indexes
        /// keep their meaning.
        /// </summary>
        private readonly ModelObject.ReadOnlyModObjRefList<SecDraft_Stiffener> _stiffeners;

        #endregion private data members

        #region static methods

        /// <summary>
        /// Picks the concrete subclass from the proxy's code and builds it through that subclass's
        /// proxy constructor, which restores data, identity and stiffeners. The two rectangular
        /// codes handled in DeserializeSectionMacroManual are not listed here, so passing them
        /// straight to this method ends in the exception below.
        /// </summary>
        public static SectionMacro DeserializeSectionMacro(SectionMacroProxy macroData)
        {
            // Each case maps one code to one class. A new shape needs a case here as well as its
            // class, or loading it throws.
            switch (macroData.SecMacroCode)
            {
                case SectionMacroCode.eColdCHS_19: //CFCHS = 19
                    return new ColdCHS(macroData);

                case SectionMacroCode.eColdCWithStiffener_123: //CC = 123
                    return new ColdCWithCFS(macroData);

                case SectionMacroCode.eColdL_113: //CL = 113
                    return new ColdL(macroData);

                case SectionMacroCode.eColdOmegaWithStiffener_126: //CO = 126
                    return new ColdOmegaWithCFS(macroData);

                case SectionMacroCode.eRHS_21: //CFRHS = 21
                    return new ColdRHS(macroData);

                case SectionMacroCode.eSHS_20: //CFSHS = 20
                    return new ColdSHS(macroData);

                case SectionMacroCode.eColdSigmaWithStiffener_124: //CS = 124
                    return new ColdSigmaWithCFS(macroData);

                case SectionMacroCode.eColdZetaWithStiffener_125: //Zeta = 125
                    return new ColdZetaWithCFS(macroData);

                case SectionMacroCode.eColdZWithStiffener_122: //CZ = 122
                    return new ColdZWithCFS(macroData);

                case SectionMacroCode.eRolledAngle_3: //L = 3
                    return new RolledAngle(macroData);

                case SectionMacroCode.eHotCHS_8: //CHS = 8
                    return new RolledCHS(macroData);

                case SectionMacroCode.eFlateShape_10: //Flat = 10
                    return new RolledFlat(macroData);

                case SectionMacroCode.eRolledIorH_1: //IPE, HEA, ... = 1
                    return new RolledIorH(macroData);

                case SectionMacroCode.eRolledParallelU_7: //U = 7
                    return new RolledParallelU(macroData);

                case SectionMacroCode.eHotRHS_4: //RHS = 4
                    return new RolledRHS(macroData);

                case SectionMacroCode.eRoundBar_114: //RB = 114
                    return new RolledRoundBar(macroData);

                case SectionMacroCode.eHotSHS_11: //SHS = 11
                    return new RolledSHS(macroData);

                case SectionMacroCode.eSquareSteel_22: //Steel = 22
                    return new RolledSquare(macroData);

                case SectionMacroCode.eT_16: //T = 16
                    return new RolledT(macroData);

                case SectionMacroCode.eWeldedC_119: //C = 119
                    return new WeldedC(macroData);

                case SectionMacroCode.eW_HalfMaltese_111: //W Half Maltese = 111
                    return new WeldedHalfMaltese(macroData);

                case SectionMacroCode.eW_Hat_112: //W Hat = 112
                    return new WeldedHat(macroData);

                case SectionMacroCode.eWeldedIorH_101: //I, H = 101
                    return new WeldedIorH(macroData);

                case SectionMacroCode.eW_Maltese_110: //W Maltese = 110
                    return new WeldedMaltese(macroData);

                case SectionMacroCode.eWQSection_116: //Q = 116
                    return new WeldedQ(macroData);

                case SectionMacroCode.eWeldedIorH_Slant_118: //Slant = 118
                    return new WeldedSlantedIH(macroData);

                case SectionMacroCode.eWeldedT_115: //T = 115
                    return new WeldedT(macroData);

                // Unknown and Unset codes fail loudly, with the code in the message, instead of
                // yielding null. DeserializeDerived, by contrast, returns null for a proxy that is
                // not filled.
                default:
                    throw new NotImplementedException("SectionMacro with code: " + macroData.SecMacroCode.ToString() + " is not implemented.");
            }
        }

        #endregion static methods

        #region Properties

        /// <summary>
        /// The owning section. Assigning it goes through the reference's Set, so the owned-by link
        /// is kept by the reference object and not by a plain field.
        /// </summary>
        public Section Section
        {
            get
            {
                return (Section)this._section;
            }
            set
            {
                this._section.Set(value);
            }
        }

        /// <summary>
        /// Dimension values in the order each subclass defines; for example, ColdCHS stores
        /// Diameter at 0 and Thickness at 1. The array cannot be replaced, but the subclass
        /// property setters write its elements in place.
        /// </summary>
        public float[] Data { get; }

        /// <summary>
        /// Slot-indexed view of the stiffeners. Subclass getters read fixed indexes and cast each
        /// slot to the stiffener kind they expect.
        /// </summary>
        public IReadOnlyList<SecDraft_Stiffener> Stiffeners
        {
            get
            {
                return _stiffeners;
            }
        }

        /// <summary>
        /// The only write path into the stiffener slots. It is hidden from code completion so that
        /// callers use the typed subclass properties, which keep paired slots such as a doubled web
        /// stiffener in step.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetStiffenerAt(int index, SecDraft_Stiffener stiffener)
        {
            this._stiffeners.SetRefAt(index, stiffener);
        }

        #endregion Properties

        #region Class definition

        /// <summary>
        /// Every other constructor chains down to this one. It creates the empty section reference
        /// and a stiffener list with stiffenerCount slots, which is zero for unstiffened shapes.
        /// </summary>
        private SectionMacro(int stiffenerCount = 0)
        {
            this._section = new ModObjRef<Section>(this, eReferenceType.eOwnedBy);
            // The writable list is wrapped at once, so only this class keeps write access, through
            // SetStiffenerAt.
            this._stiffeners = new ReadOnlyModObjRefList<SecDraft_Stiffener>(new ModObjRefList<SecDraft_Stiffener>(this, eReferenceType.eNotSet, stiffenerCount));
        }

        /// <summary>
        /// Used by the public subclass constructors, which pass a fresh array (for example new
        /// float[4] for ColdL) and then fill it through their property setters. This body runs
        /// before those setters, so Data is already assigned when they index it.
        /// </summary>
        protected internal SectionMacro(SectionMacroCode sectionMacroCode, float[] sectionMacroData, int stiffenerCount = 0) : this(stiffenerCount)
        {
            this.SectionMacroCode = sectionMacroCode;
            Data = sectionMacroData;
        }

        /// <summary>
        /// Restores a saved instance. The chained constructor sets the code and data first, then
        /// this body sets the identity and finally the owning section.
        /// </summary>
        private SectionMacro(SectionMacroCode sectionMacroCode, Section cSSection, float[] sectionMacroData, Guid instGuid, int stiffenerCount = 0, Guid? ownerGuid = null) : this(sectionMacroCode, sectionMacroData, stiffenerCount)
        {
            this.InstanceGuid = instGuid;
            // A missing owner id is stored as Guid.Empty rather than left null.
            this.OwnerGuid = ownerGuid ?? Guid.Empty;
            Section = cSSection;
        }

        /// <summary>
        /// Entry point from deserialization. ToArray copies the proxy's list into a new array, so
        /// later changes to the proxy list do not reach Data. stiffCount must match the subclass's
        /// slot layout, for example 6 for ColdCWithCFS; unstiffened shapes use the default 0.
        /// </summary>
        protected internal SectionMacro(SectionMacroProxy proxy, int stiffCount = 0) : this(proxy.SecMacroCode, proxy.Section, proxy.SectionMacroData.ToArray(), proxy.InstanceGuid, stiffCount, proxy.OwnerGuid)
        {
            // Copies stiffeners by position, so proxy slot i lands in slot i here. The saved order
            // must therefore follow the subclass's index layout. An empty proxy list leaves the
            // slots as the constructor created them.
            for (int i = 0; i < proxy.Stiffeners.Count; i++)
            {
                this._stiffeners.SetRefAt(i, proxy.Stiffeners[i]);
            }
        }

        /// <summary>
        /// Checks only how many dimensions there are, not their values: the descriptor's parameter
        /// count for this code must equal Data.Length. For example, ColdSHS allocates new float[3];
        /// with a count of 3 registered for its code the result is true, while a proxy that brought
        /// back only 2 values would give false.
        /// </summary>
        public override bool IsValid()
        {
            var maxMacroParams = SectionMacroDescriptor.Instance.Macros[SectionMacroCode].ParamCount;

            return maxMacroParams == Data.Length;
        }

        /// <summary>
        /// Has no setter and is assigned only in the constructor. The code, the subclass type and
        /// the length of Data therefore stay consistent for the life of the object.
        /// </summary>
        public SectionMacroCode SectionMacroCode { get; }

        #endregion Class definition

        #region Conversion

        /// <summary>
        /// Data carrier for the serializer. It holds the section, code, dimension list and
        /// stiffener list, and through its base the instance and owner ids that the proxy
        /// constructor reads.
        /// </summary>
        public class SectionMacroProxy : CSModelObjectProxy<SectionMacro>
        {
            public Section Section { get; set; }
            public SectionMacroCode SecMacroCode { get; set; }
            /// <summary>
            /// Starts as an empty list, so a fresh proxy reads as unset instead of failing on
            /// Count.
            /// </summary>
            public List<float> SectionMacroData { get; set; } = new List<float>();
            public List<SecDraft_Stiffener> Stiffeners { get; set; } = new List<SecDraft_Stiffener>();

            /// <summary>
            /// True only when the proxy holds at least one dimension value, a section and a code
            /// other than Unset. Otherwise deserialization yields null.
            /// </summary>
            protected override bool IsSetDerived
            {
                get
                {
                    // The ?. operator turns a null list into a null count, and null > 0 is false.
                    // A null list therefore counts as unset, just like an empty one.
                    return SectionMacroData?.Count() > 0 && Section != null && SecMacroCode != SectionMacroCode.Unset;
                }
            }

            /// <summary>
            /// Returns null for an incomplete proxy instead of throwing. A complete proxy with an
            /// unsupported code still throws, from DeserializeSectionMacro.
            /// </summary>
            protected override SectionMacro DeserializeDerived()
            {
                if (IsSetDerived)
                {
                    // Goes through the Manual variant so that the two rectangular codes are
                    // recognised as well.
                    return SectionMacro.DeserializeSectionMacroManual(this);
                }
                else return null;
            }
        }

        /// <summary>
        /// Hands this object to the serializer, which decides how to write it.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        #endregion Conversion

        /// <summary>
        /// Handles the two rectangular codes, whose classes are not in the main switch, and falls
        /// back to DeserializeSectionMacro for every other code. A code that neither switch lists
        /// throws NotImplementedException.
        /// </summary>
        public static SectionMacro DeserializeSectionMacroManual(SectionMacroProxy macroData)
        {
            switch (macroData.SecMacroCode)
            {
                case SectionMacroCode.eRectangular_406: //Rectangular
                    return new RectangularLegacy(macroData);

                case SectionMacroCode.eReinforcedRectangular_802:
                    return new RCRectangular(macroData);
            }
            return DeserializeSectionMacro(macroData);
        }
    }

    [Macro(SectionMacroCode.eColdCHS_19, "CFCHS", "ColdFormedCHS", "ColdFormed circular hollow section")]
    public sealed class ColdCHS : SectionMacro
    {
        public ColdCHS() : this(300f, 18f)
        {
        }

        /// <summary>
        /// Data has two elements: index 0 is Diameter and index 1 is Thickness. new ColdCHS()
        /// therefore gives Data = {300, 18}.
        /// </summary>
        public ColdCHS(float D = 300f, float T = 18f) : base(SectionMacroCode.eColdCHS_19, new float[2])
        {
            Diameter = D;
            Thickness = T;
        }

        /// <summary>
        /// The default given to MacroParam repeats the constructor default; keep the two in step
        /// when changing either one.
        /// </summary>
        [MacroParam("D", "Diameter", "Outer Diameter", "mm", 300f, 103)]
        public float Diameter
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 18f, 113)]
        public float Thickness
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        /// <summary>
        /// Data and identity come from the proxy, and no stiffener slots are created.
        /// </summary>
        internal ColdCHS(SectionMacroProxy proxy) : base(proxy)
        {
        }
    }

    /// <summary>
    /// Five dimensions and six stiffener slots: 0 top edge, 1 top flange, 2 and 3 a web stiffener
    /// and its doubled partner, 4 bottom flange, 5 bottom edge.
    /// </summary>
    [Macro(SectionMacroCode.eColdCWithStiffener_123, "CC", "Cold-C", "Cold formed C section with cold formed stiffners")]
    public sealed class ColdCWithCFS : SectionMacro
    {
        public ColdCWithCFS() : this(150f, 90f, 90f, 2f, 4f)
        {
        }

        /// <summary>
        /// The slot count of 6, here and in the proxy constructor, has to cover the highest index
        /// the properties below use, which is 5.
        /// </summary>
        public ColdCWithCFS(float H = 150f, float B1 = 90f, float B2 = 90f, float T = 2f, float R = 4f) : base(SectionMacroCode.eColdCWithStiffener_123, new float[5], 6)
        {
            Height = H;
            Width1 = B1;
            Width2 = B2;
            Thickness = T;
            Radius = R;
        }

        [MacroParam("H", "Height", "Height", "mm", 150f, 145)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B1", "Width1", "Upper flange width", "mm", 90f, 155)]
        public float Width1
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("B2", "Width2", "Lower flange width", "mm", 90f, 165)]
        public float Width2
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 2f, 175)]
        public float Thickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Rounding radius", "mm", 4f, 185)]
        public float Radius
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        /// <summary>
        /// The cast expects slot 0 to hold an edge stiffener or null. A slot holding any other
        /// stiffener kind makes the getter throw InvalidCastException.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSEdgeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeTop
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[0]; }
            set { SetStiffenerAt(0, value); }
        }

        [MacroStiffener(StiffenerType.CFSFlangeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeTop
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[1]; }
            set { SetStiffenerAt(1, value); }
        }

        /// <summary>
        /// The web stiffener spans two slots: slot 2 holds the stiffener, and slot 3 holds its
        /// doubled partner when the stiffener is doubled.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSWeb, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSWeb
        {
            get
            {
                var col1 = (SecDraft_IntermediateStiffener)Stiffeners[2];
                // Slots restored from a proxy are filled one by one, so a partner found in slot 3
                // is re-attached with InitDouble before the stiffener is returned. Reading this
                // property can therefore change the returned stiffener.
                if (Stiffeners[3] is SecDraft_IntermediateStiffener col2)
                {
                    col1.InitDouble(col2);
                }
                return col1;
            }
            // Writing slot 2 alone could leave an old partner in slot 3, so the setter always
            // rewrites slot 3 as well. For example, replacing a doubled web stiffener with a
            // single one, or with null, clears slot 3.
            set
            {
                SetStiffenerAt(2, value);
                if (value != null && value.IsDouble)
                    SetStiffenerAt(3, value.GetDoubledStiffener());
                else
                    SetStiffenerAt(3, null);
            }
        }

        [MacroStiffener(StiffenerType.CFSFlangeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeBottom
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[4]; }
            set { SetStiffenerAt(4, value); }
        }

        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[5]; }
            set { SetStiffenerAt(5, value); }
        }

        /// <summary>
        /// Six slots, as in the public constructor; the proxy's stiffeners are copied into them by
        /// index.
        /// </summary>
        internal ColdCWithCFS(SectionMacroProxy proxy) : base(proxy, 6)
        {
        }
    }

    /// <summary>
    /// Four dimensions in Data order Height, Width, Thickness, Radius, and no stiffeners.
    /// </summary>
    [Macro(SectionMacroCode.eColdL_113, "CL", "Cold-L", "Cold formed angle section")]
    public sealed class ColdL : SectionMacro
    {
        public ColdL() : this(400f, 300f, 20f, 30f)
        {
        }

        public ColdL(float H = 400f, float B = 300f, float T = 20f, float R = 30f) : base(SectionMacroCode.eColdL_113, new float[4])
        {
            Height = H;
            Width = B;
            Thickness = T;
            Radius = R;
        }

        [MacroParam("H", "Height", "Height", "mm", 400f, 277)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "Width", "Width", "mm", 300f, 287)]
        public float Width
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 20f, 297)]
        public float Thickness
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 30f, 307)]
        public float Radius
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        internal ColdL(SectionMacroProxy proxy) : base(proxy)
        {
        }
    }

    /// <summary>
    /// Six dimensions and eight stiffener slots: 0 bottom edge, 1 and 2 the first web pair, 3 a
    /// middle-only web stiffener, 5 and 6 the second web pair, 7 a second bottom edge.
    /// </summary>
    [Macro(SectionMacroCode.eColdOmegaWithStiffener_126, "CO", "Cold-Omega", "ColdFormed omega section with cold formed stiffners")]
    public sealed class ColdOmegaWithCFS : SectionMacro
    {
        /// <summary>
        /// The int arguments convert to float. The values match the optional defaults of the next
        /// constructor.
        /// </summary>
        public ColdOmegaWithCFS() : this(40, 50, 20, 2.5f, 4, 90f)
        {
        }

        /// <summary>
        /// Alpha is stored at index 5 in degrees, while the other five entries are lengths in mm.
        /// </summary>
        public ColdOmegaWithCFS(float H = 40f, float B = 50f, float A = 20f, float T = 2.5f, float R = 4f, float a = 90f) : base(SectionMacroCode.eColdOmegaWithStiffener_126, new float[6], 8)
        {
            Height = H;
            Width = B;
            Leg = A;
            Thickness = T;
            Radius = R;
            Alpha = a;
        }

        [MacroParam("H", "Height", "Height", "mm", 40f, 340)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "Width", "Width of the top part", "mm", 50f, 350)]
        public float Width
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("A", "Leg", "Length of the legs", "mm", 20f, 360)]
        public float Leg
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 2.5f, 370)]
        public float Thickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 4f, 380)]
        public float Radius
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("a", "Alpha", "Angle", "deg", 90f, 390)]
        public float Alpha
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[0]; }
            set { SetStiffenerAt(0, value); }
        }

        /// <summary>
        /// Uses the same pairing rule as ColdCWithCFS.CFSWeb, but on slots 1 and 2.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSWeb, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSWeb
        {
            get
            {
                var col1 = (SecDraft_IntermediateStiffener)Stiffeners[1];
                if (Stiffeners[2] is SecDraft_IntermediateStiffener col2)
                {
                    col1.InitDouble(col2);
                }
                return col1;
            }
            set
            {
                SetStiffenerAt(1, value);
                if (value != null && value.IsDouble)
                    SetStiffenerAt(2, value.GetDoubledStiffener());
                else
                    SetStiffenerAt(2, null);
            }
        }

        /// <summary>
        /// This is the only web stiffener placed with CFSMiddleOnly. It occupies a single slot and
        /// has no doubled partner.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSWeb, StiffenerPlacement.CFSMiddleOnly)]
        public SecDraft_IntermediateStiffener CFSWeb1
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[3]; }
            set { SetStiffenerAt(3, value); }
        }

        /// <summary>
        /// Second web pair, on slots 5 and 6. The setter clears slot 6 unless the new value is
        /// doubled.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSWeb, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSWeb2
        {
            get
            {
                var col1 = (SecDraft_IntermediateStiffener)Stiffeners[5];
                if (Stiffeners[6] is SecDraft_IntermediateStiffener col2)
                {
                    col1.InitDouble(col2);
                }
                return col1;
            }
            set
            {
                SetStiffenerAt(5, value);
                if (value != null && value.IsDouble)
                    SetStiffenerAt(6, value.GetDoubledStiffener());
                else
                    SetStiffenerAt(6, null);
            }
        }

        /// <summary>
        /// Slot 7 is the highest index used, which is why the slot count is 8.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom1
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[7]; }
            set { SetStiffenerAt(7, value); }
        }

        /// <summary>
        /// Eight slots, matching the public constructor, so proxy stiffeners land on the same
        /// indexes.
        /// </summary>
        internal ColdOmegaWithCFS(SectionMacroProxy proxy) : base(proxy, 8)
        {
        }
    }

    /// <summary>
    /// Registered under eRHS_21, which DeserializeSectionMacro also maps to this class. It has four
    /// dimensions and no stiffeners.
    /// </summary>
    [Macro(SectionMacroCode.eRHS_21, "CFRHS", "ColdFormedRHS", "Cold formed rectangular hollow section")]
    public sealed class ColdRHS : SectionMacro
    {
        public ColdRHS() : this(100f, 80f, 5f, 15f)
        {
        }

        public ColdRHS(float H = 100f, float B = 80f, float T = 5f, float R = 15f) : base(SectionMacroCode.eRHS_21, new float[4])
        {
            Height = H;
            Width = B;
            Thickness = T;
            Radius = R;
        }

        [MacroParam("H", "Height", "Height", "mm", 100f, 493)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B", "Width", "Width", "mm", 80f, 503)]
        public float Width
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 5f, 513)]
        public float Thickness
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 15f, 523)]
        public float Radius
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        internal ColdRHS(SectionMacroProxy proxy) : base(proxy)
        {
        }
    }

    [Macro(SectionMacroCode.eSHS_20, "CFSHS", "ColdFormedSHS", "Cold formed square hollow section")]
    public sealed class ColdSHS : SectionMacro
    {
        public ColdSHS() : this(100f, 8f, 20f)
        {
        }

        /// <summary>
        /// Three dimensions: Height at 0, Thickness at 1 and Radius at 2. The default constructor
        /// gives {100, 8, 20}.
        /// </summary>
        public ColdSHS(float H = 100f, float T = 8f, float R = 20f) : base(SectionMacroCode.eSHS_20, new float[3])
        {
            Height = H;
            Thickness = T;
            Radius = R;
        }
        [MacroParam("H", "Height", "Height", "mm", 100f, 553)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 8f, 563)]
        public float Thickness
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 20f, 573)]
        public float Radius
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        internal ColdSHS(SectionMacroProxy proxy) : base(proxy)
        {
        }
    }

    /// <summary>
    /// Nine dimensions and four stiffener slots: 0 top edge, 1 top flange, 2 bottom flange, 3
    /// bottom edge. There is no web stiffener slot.
    /// </summary>
    [Macro(SectionMacroCode.eColdSigmaWithStiffener_124, "CS", "ColdSigma", "ColdFormed sigma section with cold formed stiffners")]
    public sealed class ColdSigmaWithCFS : SectionMacro
    {
        public ColdSigmaWithCFS() : this(150f, 60f, 60f, 2f, 4f, 40f, 40f, 50f, 20)
        {
        }

        /// <summary>
        /// Indexes run from Height at 0 to Depth at 8, with Alpha at 7 in degrees. new
        /// ColdSigmaWithCFS() yields {150, 60, 60, 2, 4, 40, 40, 50, 20}.
        /// </summary>
        public ColdSigmaWithCFS(float H = 150f, float B1 = 60f, float B2 = 60f, float T = 2f, float R = 4f, float A1 = 40f, float A2 = 40, float A = 50f, float D = 20) : base(SectionMacroCode.eColdSigmaWithStiffener_124, new float[9], 4)
        {
            Height = H;
            Width1 = B1;
            Width2 = B2;
            Thickness = T;
            Rounding = R;
            WebA1 = A1;
            WebA2 = A2;
            Alpha = A;
            Depth = D;
        }

        [MacroParam("H", "Height", "Height", "mm", 150f, 609)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B1", "Width1", "Upper flange width", "mm", 60f, 619)]
        public float Width1
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("B2", "Width2", "Lower flange width", "mm", 60f, 629)]
        public float Width2
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 2f, 639)]
        public float Thickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Rounding", "Rounding radius", "mm", 4f, 649)]
        public float Rounding
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("A1", "WebA1", "Length of the web's upper vertical part", "mm", 40f, 659)]
        public float WebA1
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        [MacroParam("A2", "WebA2", "Length of the web's lower vertical part", "mm", 40f, 669)]
        public float WebA2
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }

        [MacroParam("A", "Alpha", "Angle of the web insertion slopes", "deg", 50f, 679)]
        public float Alpha
        {
            get { return Data[7]; }
            set { Data[7] = value; }
        }

        [MacroParam("D", "Depth", "Depth of the web insertion", "mm", 20f, 689)]
        public float Depth
        {
            get { return Data[8]; }
            set { Data[8] = value; }
        }

        [MacroStiffener(StiffenerType.CFSEdgeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeTop
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[0]; }
            set { SetStiffenerAt(0, value); }
        }

        [MacroStiffener(StiffenerType.CFSFlangeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeTop
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[1]; }
            set { SetStiffenerAt(1, value); }
        }

        [MacroStiffener(StiffenerType.CFSFlangeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeBottom
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[2]; }
            set { SetStiffenerAt(2, value); }
        }

        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[3]; }
            set { SetStiffenerAt(3, value); }
        }

        /// <summary>
        /// Four slots, the same count as the public constructor.
        /// </summary>
        internal ColdSigmaWithCFS(SectionMacroProxy proxy) : base(proxy, 4)
        {
        }
    }

    /// <summary>
    /// Ten dimensions and the same four-slot stiffener layout as ColdSigmaWithCFS.
    /// </summary>
    [Macro(SectionMacroCode.eColdZetaWithStiffener_125, "Zeta", "ColdZeta", "ColdFormed zeta section with cold formed stiffners")]
    public sealed class ColdZetaWithCFS : SectionMacro
    {
        public ColdZetaWithCFS() : this(150f, 50f, 50f, 2f, 4f, 20, 20, 30f, 20f, 20)
        {
        }

        /// <summary>
        /// Indexes: Height 0, Width1 1, WidthU 2, Thickness 3, Rounding 4, Web1 5, Web2 6, Alpha 7
        /// (in degrees), WebInsert1 8, WebInsert2 9. new ColdZetaWithCFS() yields {150, 50, 50, 2,
        /// 4, 20, 20, 30, 20, 20}.
        /// </summary>
        public ColdZetaWithCFS(float H = 150f, float B1 = 50f, float B2 = 50f, float T = 2f, float R = 4f, float A1 = 20f, float A2 = 20, float A = 30f, float D1 = 20f, float D2 = 20) : base(SectionMacroCode.eColdZetaWithStiffener_125, new float[10], 4)
        {
            Height = H;
            Width1 = B1;
            WidthU = B2;
            Thickness = T;
            Rounding = R;
            Web1 = A1;
            Web2 = A2;
            Alpha = A;
            WebInsert1 = D1;
            WebInsert2 = D2;
        }

        [MacroParam("H", "Height", "Height", "mm", 150f, 766)]
        public float Height
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B1", "Width1", "Upper flange width", "mm", 50f, 776)]
        public float Width1
        {
            get { return Data[1]; }
            set { Data[1] = value; }
        }

        /// <summary>
        /// The property is named WidthU while its parameter label is B2; both refer to Data[2].
        /// </summary>
        [MacroParam("B2", "WidthU", "Lower flange width", "mm", 50f, 786)]
        public float WidthU
        {
            get { return Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 2f, 796)]
        public float Thickness
        {
            get { return Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Rounding", "Rounding radius", "mm", 4f, 806)]
        public float Rounding
        {
            get { return Data[4]; }
            set { Data[4] = value; }
        }

        [MacroParam("A1", "Web1", "Upper vertical part of web", "mm", 20f, 816)]
        public float Web1
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        [MacroParam("A2", "Web2", "Lower vertical part of web", "mm", 20f, 826)]
        public float Web2
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }

        [MacroParam("A", "Alpha", "Angle of web insert slope", "deg", 30f, 836)]
        public float Alpha
        {
            get { return Data[7]; }
            set { Data[7] = value; }
        }

        [MacroParam("D1", "WebInsert1", "Depth of the upper web insert", "mm", 20f, 846)]
        public float WebInsert1
        {
            get { return Data[8]; }
            set { Data[8] = value; }
        }

        [MacroParam("D2", "WebInsert2", "Depth of the lower web insert", "mm", 20f, 856)]
        public float WebInsert2
        {
            get { return Data[9]; }
            set { Data[9] = value; }
        }

        /// <summary>
        /// The getters cast as in the other stiffened shapes, so a stiffener of the wrong kind in a
        /// slot throws on read.
        /// </summary>
        [MacroStiffener(StiffenerType.CFSEdgeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeTop
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[0]; }
            set { SetStiffenerAt(0, value); }
        }

        [MacroStiffener(StiffenerType.CFSFlangeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeTop
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[1]; }
            set { SetStiffenerAt(1, value); }
        }

        [MacroStiffener(StiffenerType.CFSFlangeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeBottom
        {
            get { return (SecDraft_IntermediateStiffener)Stiffeners[2]; }
            set { SetStiffenerAt(2, value); }
        }

        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom
        {
            get { return (SecDraft_EdgeStiffener)Stiffeners[3]; }
            set { SetStiffenerAt(3, value); }
        }

        /// <summary>
        /// Four slots, matching the public constructor.
        /// </summary>
        internal ColdZetaWithCFS(SectionMacroProxy proxy) : base(proxy, 4)
        {
        }
    }
}
