/*
 * Holds a steel grade with two yield stresses, two ultimate stresses and two thicknesses, checks
 * them, and carries them through save and load. Saving hands the object itself to the serializer.
 * Loading goes through the nested CSSteelProxy, whose DeserializeDerived calls the private
 * constructor. That constructor also restores Sigma, Tau, Ry, ExportName and the guids. Sigma, Tau
 * and Ry have private setters and nothing else in the class assigns them. Fy exposes Fy1 through
 * ISteel.
 */
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Structural
{
    public class Steel : CSModelObject, ISteel
    {
        #region Properties

        public double Elasticity { get; set; }
        public double Poisson { get; set; }
        public double Thermal { get; set; }
        public double Density { get; set; }  // [kg/m3]
        public double Fy1 { get; set; }
        public double Fy2 { get; set; }
        public double Fu1 { get; set; }
        public double Fu2 { get; set; }
        public double ThicknessY { get; set; }
        public double ThicknessU { get; set; }
        /// <summary>
        /// Sigma, Tau and Ry read 0 on any object built with a public constructor. They only carry
        /// values when they are loaded through the proxy.
        /// </summary>
        public double Sigma { get; private set; }
        public double Tau { get; private set; }
        public double Ry { get; private set; }
        /// <summary>
        /// ISteel callers get Fy1. Fy2 is never reported through Fy.
        /// </summary>
        public double Fy => Fy1;
        public string Name { get; set; } = "";

        /// <summary>
        /// Coefficient of thermal expansion (1/K or C-1)
        /// </summary>
        public double ThermalFire { get; set; } = 0.000014;
        public string ExportName { get; private set; } = "";

        #endregion Properties

        #region Constructors

        public Steel()
        {
        }

        #endregion Constructors

        #region Methods

        #region ICSModelObject Members

        public override bool IsValid()
        {
            // All six strength and thickness values must be strictly positive, along with the
            // elastic, thermal and density constants. Sigma, Tau and Ry are not checked, so they
            // may be zero on a valid object.
            return Name != string.Empty && Elasticity > 0 &&
                Poisson > 0 && Thermal > 0 && ThermalFire > 0 && Density > 0 && Fy1 > 0 && Fy2 > 0 && Fu1 > 0 && Fu2 > 0 && ThicknessY > 0 && ThicknessU > 0 && Elasticity > 0;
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
        /// Empty, because the class holds only value properties and has no child model objects to
        /// pass the owner guid to.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<CSModelObject> alreadyDone)
        {
        }

        #endregion CSModelObject

        #region Object Overrides

        public override string ToString()
        {
            // Reports only Fy1. With Name "A" and Fy1 235 the result is "A Fy=235 N/mm2".
            return Name + " Fy=" + Fy1.ToString() + " N/mm2";
        }

        #endregion Object Overrides

        #endregion Methods

        #region Steel Constructor

        /// <summary>
        /// Sets the material values only. Sigma, Tau, Ry and ExportName keep their defaults.
        /// </summary>
        public Steel(string name, double elasticity, double poisson, double thermal, double thermalFi, double density, double fy1, double fy2, double fu1, double fu2, double thicknessY, double thicknessU)
        {
            Name = name;
            Elasticity = elasticity;
            Poisson = poisson;
            Thermal = thermal;
            ThermalFire = thermalFi;
            Density = density;
            Fy1 = fy1;
            Fy2 = fy2;
            Fu1 = fu1;
            Fu2 = fu2;
            ThicknessY = thicknessY;
            ThicknessU = thicknessU;
        }

        /// <summary>
        /// Runs the public constructor first, then adds the values a caller cannot set: Sigma, Tau,
        /// Ry, ExportName and both guids.
        /// </summary>
        private Steel(string name, double elasticity, double poisson, double thermal, double thermalFi, double density, double fy1, double fy2, double fu1, double fu2, double thicknessY, double thicknessU, double sigma, double tau, double ry, string exportName, Guid instGuid, Guid ownerGuid)
            : this(name, elasticity, poisson, thermal, thermalFi, density, fy1, fy2, fu1, fu2, thicknessY, thicknessU)
        {
            Sigma = sigma;
            Tau = tau;
            Ry = ry;
            ExportName = exportName;
            InstanceGuid = instGuid;
            OwnerGuid = ownerGuid;
        }

        #endregion Steel Constructor

        #region Serialization proxy class

        public class CSSteelProxy : CSModelObjectProxy<Steel>
        {
            #region Properties

            public string Name { get; set; }
            public double Elasticity { get; set; }
            public double Poisson { get; set; }
            public double Thermal { get; set; }
            public double Density { get; set; }
            public double Fy1 { get; set; }
            public double Fy2 { get; set; }
            public double Fu1 { get; set; }
            public double Fu2 { get; set; }
            public double ThicknessY { get; set; }
            public double ThicknessU { get; set; }
            public double Sigma { get; set; }
            public double Tau { get; set; }
            public double Ry { get; set; }
            public string ExportName { get; set; }

            /// <summary>
            /// Thermal, ThermalFire, Sigma, Tau and Ry are not required. Any of them may be zero in
            /// stored data and the object is still built.
            /// </summary>
            protected override bool IsSetDerived => Name?.Length > 0 && Elasticity > 0 && Poisson > 0 && 
                Density > 0 && Fy1 > 0 && Fy2 > 0 && Fu1 > 0 && Fu2 > 0 && ThicknessY > 0 && ThicknessU > 0;

            /// <summary>
            /// Coefficient of thermal expansion (1/K or C-1)
            /// </summary>
            public double ThermalFire { get; set; } = 0.000014;
            #endregion Properties

            #region CSMaterialProxy

            protected override Steel DeserializeDerived()
            {
                // Incomplete proxies yield null, not an exception, so the consumer of the proxy
                // must handle a null result.
                if (IsSetDerived)
                    return new Steel(Name, Elasticity, Poisson, Thermal, ThermalFire, Density, Fy1, Fy2, Fu1, Fu2, ThicknessY, ThicknessU, Sigma, Tau, Ry, ExportName, InstanceGuid, OwnerGuid);

                return null;
            }

            #endregion CSMaterialProxy
        }

        #endregion Serialization proxy class
    }
}
