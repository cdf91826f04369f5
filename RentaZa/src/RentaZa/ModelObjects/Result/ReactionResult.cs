/*
 * Holds one reaction as three forces and three moments, all read-only from outside. It is built
 * only through the nested DeserializationProxy, and Serialize writes nothing.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Result
{
    public class ReactionResult : ModelObject
    {
        public double Fx { get; private set; }

        public double Fy { get; private set; }

        public double Fz { get; private set; }

        public double Mx { get; private set; }

        public double My { get; private set; }

        public double Mz { get; private set; }


        /// <summary>
        /// The constructor is private; the nested proxy can still call it and the private setters
        /// because it is declared inside this class.
        /// </summary>
        private ReactionResult()
        {

        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer)
        {
            return;
        }

        public class DeserializationProxy : CSModelObjectProxy<ReactionResult>
        {
            public double Fx { get; set; }

            public double Fy { get; set; }

            public double Fz { get; set; }

            public double Mx { get; set; }

            public double My { get; set; }

            public double Mz { get; set; }

            /// <summary>
            /// Always reports itself set, so a reaction is built even when no component was read;
            /// any missing component stays 0.
            /// </summary>
            protected override bool IsSetDerived => true;

            protected override ReactionResult DeserializeDerived()
            {
                // The object initializer copies the identifiers and all six components from the
                // proxy onto the new result.
                return new ReactionResult()
                {
                    InstanceGuid = InstanceGuid,
                    OwnerGuid = OwnerGuid,
                    Fx = Fx,
                    Fy = Fy,
                    Fz = Fz,
                    Mx = Mx,
                    My = My,
                    Mz = Mz
                };
            }
        }
    }
}
