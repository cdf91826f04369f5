/*
 * Models a named mass case that links a display style, a mass group and two mass directions, one
 * for vibration mass and one for seismic mass. Each link is held in a reference wrapper that the
 * parameterless constructor creates. The full constructor then fills those wrappers along with the
 * name and identifiers. Outside code builds instances through the nested DeserializationProxy,
 * which passes its collected values to the private full constructor.
 */
using System;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Tömegesetek
    /// </summary>
    public class MassCase : ModelObjectWithName, IMassCase
    {
        /// <summary>
        /// Each wrapper is readonly and created once; the public property hands back the referenced
        /// object through the wrapper's conversion to its target type.
        /// </summary>
        private readonly ModObjRef<Style> _style;

        /// <summary>
        /// CS++ UI-ban a hterstulajdonságok alapján beállított grafikus megjelenés.
        /// </summary>
        public Style Style => _style;

        private readonly ModObjRef<MassGroup> _massGroup;

        /// <summary>
        /// Tömeg esethez tartozó tömegcsoport.
        /// </summary>
        public MassGroup MassGroup => _massGroup;

        private readonly ModObjRef<MassDirection> _vibrationMassDirection;

        /// <summary>
        /// Rezgésből származó tömeg által súlyozott tömegesethez tartozó tömegirányok.
        /// </summary>
        public MassDirection VibrationMassDirection => _vibrationMassDirection;

        private readonly ModObjRef<MassDirection> _seismicMassDirection;

        /// <summary>
        /// Földrengésből származó tömeg által súlyozott tömegesethez tartozó tömegirányok.
        /// </summary>
        public MassDirection SeismicMassDirection => _seismicMassDirection;

        private MassCase()
        {
            // All four wrappers start as eNotSet references with no target and must exist before
            // the full constructor calls Set on them.
            _style = new ModObjRef<Style>(this, eReferenceType.eNotSet);
            _massGroup = new ModObjRef<MassGroup>(this, eReferenceType.eNotSet);
            _vibrationMassDirection = new ModObjRef<MassDirection>(this, eReferenceType.eNotSet);
            _seismicMassDirection = new ModObjRef<MassDirection>(this, eReferenceType.eNotSet);
        }

        /// <summary>
        /// Chains to this() first so the wrappers are created; calling Set before that would
        /// dereference null fields.
        /// </summary>
        private MassCase(string name, Style style, MassGroup massGroup, MassDirection vibrationMassDirection, MassDirection seismicMassDirection, Guid instanceGuid, Guid ownerGuid) : this()
        {
            Name = name;
            _style.Set(style);
            _massGroup.Set(massGroup);
            _vibrationMassDirection.Set(vibrationMassDirection);
            _seismicMassDirection.Set(seismicMassDirection);
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Only the mass group is required, so a case with no style and no direction references
            // still counts as valid.
            return MassGroup != null;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public class DeserializationProxy : CSModelObjectProxy<MassCase>
        {
            public string Name { get; set; }

            public Style Style { get; set; }

            public MassGroup MassGroup { get; set; }

            public MassDirection VibrationMassDirection { get; set; }

            public MassDirection SeismicMassDirection { get; set; }

            /// <summary>
            /// Mirrors IsValid, so a proxy holding a name, style and directions but no mass group
            /// reports itself not set.
            /// </summary>
            protected override bool IsSetDerived => MassGroup != null;

            protected override MassCase DeserializeDerived()
            {
                return new MassCase(Name, Style, MassGroup, VibrationMassDirection, SeismicMassDirection, InstanceGuid, OwnerGuid);
            }
        }
    }
}
