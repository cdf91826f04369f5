/*
 * Holds the material constants of one coated steel grade, checks them, and carries them through
 * save and load. Saving hands the whole object to the serializer. Loading fills a nested
 * DeserializationProxy, whose DeserializeDerived builds the object through the private constructor
 * so that ExportName and both guids come back as stored. If the proxy's required values are
 * missing it returns null instead. Fy exposes the base-plate yield stress Fyb through ISteel.
 */
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Structural
{
    public class CoatedSteel : CSModelObject, ISteel
    {
        #region Properties

        public double Elasticity { get; set; }
        public double Poisson { get; set; }
        public double Thermal { get; set; }
        public double Density { get; set; }   // [kg/m3]
        public double Fyb { get; set; }       // yield stress of base plate [N/mm2]
        public double Fu { get; set; }        // ultimate stress of steel plate [N/mm2]
        public double CoatingThickness { get; set; }
        /// <summary>
        /// ISteel callers asking for Fy get Fyb, the base-plate yield stress. No separate field is
        /// kept, so the two always agree.
        /// </summary>
        public double Fy => Fyb;
        public string Name { get; set; } = "";

        /// <summary>
        /// Coefficient of thermal expansion (1/K or C-1)
        /// </summary>
        public double ThermalFire { get; set; } = 0.000014;

        /// <summary>
        /// Only the private constructor used by the proxy assigns this. Objects built with either
        /// public constructor keep the empty string.
        /// </summary>
        public string ExportName { get; private set; } = "";

        #endregion Properties

        #region Constructors

        public CoatedSteel()
        {
        }

        #endregion Constructors

        #region Methods

        #region ICSModelObject Members

        public override bool IsValid()
        {
            // Every numeric constant, including CoatingThickness and ThermalFire, must be strictly
            // positive for the material to count as valid. A single zero or negative value makes
            // the whole check false.
            return Name != string.Empty && Elasticity > 0 &&
                Poisson > 0 && Thermal > 0 && ThermalFire > 0 && Density > 0 && Fyb > 0 && Fu > 0 && CoatingThickness > 0;
        }

        #endregion ICSModelObject Members

        #region ISerializable Members

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        #endregion ISerializable Members

        #region CSModelObject

        /// <summary>
        /// Does nothing, because the class holds only value properties and no child model objects
        /// that would take the owner guid.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
        {
        }

        #endregion CSModelObject

        #region Object Overrides

        public override string ToString()
        {
            // For Name "A" and Fyb 350 this gives "A Fy=350 N/mm2". The number is formatted with
            // the current culture, so 0.5 may print as "0,5".
            return Name + " Fy=" + Fyb.ToString() + " N/mm2";
        }

        #endregion Object Overrides

        #endregion Methods

        #region CSMaterial Constructor

        /// <summary>
        /// Sets only the material values. ExportName stays empty and the guids are left to the base
        /// class.
        /// </summary>
        public CoatedSteel(string name, double elasticity, double poisson, double thermal, double thermalFi, double density, double fyb, double fu, double coatingThickness)
        {
            Name = name;
            Elasticity = elasticity;
            Poisson = poisson;
            Thermal = thermal;
            ThermalFire = thermalFi;
            Density = density;
            Fyb = fyb;
            Fu = fu;
            CoatingThickness = coatingThickness;
        }

        /// <summary>
        /// Chains to the public constructor for the material values, then restores ExportName and
        /// both guids so a loaded object keeps its stored identity.
        /// </summary>
        private CoatedSteel(string name, double elasticity, double poisson, double thermal, double thermalFi, double density, double fyb, double fu, double coatingThickness, string exportName, Guid instGuid, Guid ownerGuid)
            : this(name, elasticity, poisson, thermal, thermalFi, density, fyb, fu, coatingThickness)
        {
            ExportName = exportName;
            InstanceGuid = instGuid;
            OwnerGuid = ownerGuid;
        }

        #endregion CSMaterial Constructor

        #region Serialization proxy class

        public class DeserializationProxy : CSModelObjectProxy<CoatedSteel>
        {
            #region Properties

            public string Name { get; set; }
            public double Elasticity { get; set; }
            public double Poisson { get; set; }
            public double Thermal { get; set; }
            public double Density { get; set; }
            public double Fyb { get; set; }
            public double Fu { get; set; }
            public double CoatingThickness { get; set; }
            public string ExportName { get; set; }

            /// <summary>
            /// Thermal and ThermalFire are not part of this check. A proxy with either at zero
            /// still produces an object, and IsValid would then report that object as invalid.
            /// </summary>
            protected override bool IsSetDerived => Name?.Length > 0 && Elasticity > 0 && Poisson > 0 && Density > 0 && Fyb > 0 && Fu > 0 && CoatingThickness > 0;

            /// <summary>
            /// Coefficient of thermal expansion (1/K or C-1)
            /// </summary>
            public double ThermalFire { get; set; } = 0.000014;
            #endregion Properties

            #region CSMaterialProxy

            protected override CoatedSteel DeserializeDerived()
            {
                // When the required values are incomplete the result is null, so whatever consumes
                // the proxy must cope with a null material.
                if (IsSetDerived)
                    return new CoatedSteel(Name, Elasticity, Poisson, Thermal, ThermalFire, Density, Fyb, Fu, CoatingThickness, ExportName, InstanceGuid, OwnerGuid);

                return null;
            }

            #endregion CSMaterialProxy
        }

        #endregion Serialization proxy class
    }
}
