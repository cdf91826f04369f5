namespace NorroRex.Constants
{
    /// <summary>
    /// Instances carry an int value and a name for EnumClass. Protected constructors limit
    /// instances to the static fields below.
    /// </summary>
    public class SteelDesignSubformEN1993 : EnumClass
    {
        protected SteelDesignSubformEN1993(int value, string name) : base(value, name)
        { }

        /// <summary>
        /// Specialised sub-types of members where only one type of specialest test is ran on.
        /// </summary>
        public class PureForms : SteelDesignSubformEN1993
        {
            protected PureForms(int value, string name) : base(value, name) { }
            /// <summary>
            /// Values run 1 to 7 within PureForms only. Nested classes number independently, so the
            /// value alone does not identify the form.
            /// </summary>
            public static PureForms PureTension = new PureForms(1, "PureTension");
            public static PureForms PureCompression = new PureForms(2, "PureCompression");
            public static PureForms PureBendY = new PureForms(3, "PureBendY");
            public static PureForms PureBendZ = new PureForms(4, "PureBendZ");
            public static PureForms PureShearY = new PureForms(5, "PureShearY");
            public static PureForms PureShearZ = new PureForms(6, "PureShearZ");
            public static PureForms PureTorsion = new PureForms(7, "PureTorsion");
        }

        /// <summary>
        /// Specialised sub-type of member where only the calculation of generalised elastic buckling is performed.
        /// </summary>
        public class OtherForms : SteelDesignSubformEN1993
        {
            protected OtherForms(int value, string name) : base(value, name) { }
            /// <summary>
            /// Shares value 1 with PureTension, so compare the type as well as the value.
            /// </summary>
            public static OtherForms GeneralElastic = new OtherForms(1, "GeneralElastic");
        }
    }
}
