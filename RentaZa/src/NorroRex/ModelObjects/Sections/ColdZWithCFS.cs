/*
 * Holds the five dimensions of a cold-formed Z section in Data slots 0 to 4 and six stiffener
 * slots in Stiffeners 0 to 5, each exposed as an attributed property. The Macro and MacroParam
 * attributes carry the code, short names, units and defaults next to the accessors. CFSWeb is the
 * one member that spans two slots: its setter writes slot 2 plus a derived doubled partner into
 * slot 3, and its getter joins the pair again on each read.
 */
namespace NorroRex.ModelObjects.Sections
{
    [Macro(SectionMacroCode.eColdZWithStiffener_122, "CZ", "Cold-Z", "ColdFormed Z section with cold formed stiffners")]
    public sealed class ColdZWithCFS : SectionMacro
    {
        /// <summary>
        /// Passes a five-element array, one element per dimension, and 6, which matches the six
        /// stiffener slots the properties below use; the body then fills Data through the setters,
        /// so H lands in slot 0 and R in slot 4.
        /// </summary>
        public ColdZWithCFS(float H = 150.0f, float B1 = 50.0f, float B2 = 50.0f, float T = 2.0f, float R = 4.0f)
            : base(SectionMacroCode.eColdZWithStiffener_122, new float[5], 6)
        {
            Height = H;
            Width1 = B1;
            Width2 = B2;
            Thickness = T;
            Radius = R;
        }

        /// <summary>
        /// Repeats the parameter defaults, which also appear in each MacroParam attribute, so a
        /// changed default must be changed in all three places.
        /// </summary>
        public ColdZWithCFS(): this(150f, 50f, 50f, 2f, 4f) { }

        /// <summary>
        /// Sets no dimension here; every value comes from what the base takes from the proxy.
        /// </summary>
        internal ColdZWithCFS(SectionMacro.SectionMacroProxy proxy):base(proxy, 6) { }

        [MacroParam("H", "Height", "Height", "mm", 150.0f)]
        public float Height
        {
            get { return this.Data[0]; }
            set { Data[0] = value; }
        }

        [MacroParam("B1", "Width1", "Top flange width", "mm", 50.0f)]
        public float Width1
        {
            get { return this.Data[1]; }
            set { Data[1] = value; }
        }

        [MacroParam("B2", "Width2", "Bottom flange width", "mm", 50.0f)]
        public float Width2
        {
            get { return this.Data[2]; }
            set { Data[2] = value; }
        }

        [MacroParam("T", "Thickness", "Thickness", "mm", 2.0f)]
        public float Thickness
        {
            get { return this.Data[3]; }
            set { Data[3] = value; }
        }

        [MacroParam("R", "Radius", "Radius", "mm", 4.0f)]
        public float Radius
        {
            get { return this.Data[4]; }
            set { Data[4] = value; }
        }

        [MacroStiffener(StiffenerType.CFSEdgeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeTop
        {
            // A null slot casts to null, while a slot holding another stiffener type throws
            // InvalidCastException.
            get => (SecDraft_EdgeStiffener)this.Stiffeners[0];
            set => this.SetStiffenerAt(0, (SecDraft_EdgeStiffener)value);
        }

        [MacroStiffener(StiffenerType.CFSFlangeTop, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeTop
        {
            get => (SecDraft_IntermediateStiffener)this.Stiffeners[1];
            set => this.SetStiffenerAt(1, value);
        }

        [MacroStiffener(StiffenerType.CFSWeb, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSWeb
        {
            get
            {
                // Whenever slot 3 holds an intermediate stiffener, InitDouble is called on the
                // slot 2 object on every read, so the object is changed in place before it is
                // returned.
                SecDraft_IntermediateStiffener sec = (SecDraft_IntermediateStiffener)this.Stiffeners[2];
                if (this.Stiffeners[3] is SecDraft_IntermediateStiffener sec2)
                    sec.InitDouble(sec2);
                return sec;
            }
            set
            {
                this.SetStiffenerAt(2, value);
                // Slot 3 is filled only for a non-null stiffener whose IsDouble is true and is
                // cleared otherwise, so assigning a single or null web stiffener also drops any
                // earlier doubled partner.
                if ((value != null) && value.IsDouble)
                {
                    this.SetStiffenerAt(3, value.GetDoubledStiffener());
                }
                else
                    this.SetStiffenerAt(3, null);
            }
        }

        [MacroStiffener(StiffenerType.CFSFlangeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_IntermediateStiffener CFSFlangeBottom
        {
            get => (SecDraft_IntermediateStiffener)this.Stiffeners[4];
            set => this.SetStiffenerAt(4, value);
        }

        [MacroStiffener(StiffenerType.CFSEdgeBottom, StiffenerPlacement.CFSAny)]
        public SecDraft_EdgeStiffener CFSEdgeBottom
        {
            get => (SecDraft_EdgeStiffener)this.Stiffeners[5];
            set => this.SetStiffenerAt(5, value);
        }
    }
}
