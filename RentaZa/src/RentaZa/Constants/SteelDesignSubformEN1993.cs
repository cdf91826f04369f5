using NorroRex.Constants;

namespace RentaZa.Constants
{
    public class SteelDesignSubformEN1993 : EnumClass
    {

        /// <summary>
        /// Protected so instances come only from derived types, here the static members of the
        /// nested classes.
        /// </summary>
        protected SteelDesignSubformEN1993(int value, string name)
            : base(value, name)
        {
        }

        /// <summary>
        /// STEADI pro – EN 1993-1:2005 design checks for member under combinations of forms
        /// </summary>
        public class OtherForms : SteelDesignSubformEN1993
        {

            protected OtherForms(int value, string name)
                : base(value, name)
            {
            }
            
            /// <summary>
            /// Values restart at 1 in each nested class, so GeneralElastic and PureTension share
            /// value 1. Tell members apart by type or name, not by value alone.
            /// </summary>
            public static OtherForms GeneralElastic = new OtherForms(1,"GeneralElastic");

        }
        /// <summary>
        /// EN 1993-1-1 Eurocode 3 – Design of steel structures – Part 1-1: General rules and rules for buildings
        /// EN 1993-1-3 Eurocode 3 - Design of steel structures - Part 1-3: General rules - Supplementary rules for cold-formed members and sheeting
        /// </summary>
        public class PureForms : SteelDesignSubformEN1993
        {

            protected PureForms(int value, string name)
                : base(value, name)
            {
            }

            /// <summary>
            /// Values 1 to 7 run in order with no gaps.
            /// </summary>
            public static PureForms PureTension = new PureForms(1, "PureTension") ;
            public static PureForms PureCompression = new PureForms(2,"PureCompression");
            public static PureForms PureBendY = new PureForms(3, "PureBendY");
            public static PureForms PureBendZ = new PureForms(4, "PureBendZ");
            public static PureForms PureShearY = new PureForms(5, "PureShearY");
            public static PureForms PureShearZ = new PureForms(6, "PureShearZ");
            public static PureForms PureTorsion = new PureForms(7, "PureTorsion");

        }
    }
}
