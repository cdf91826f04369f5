/*
 * Holds the settings of one load group in a LoadGroupData record and exposes them through typed
 * wrapper classes derived from LoadGroup. Each wrapper keeps a reference to one record and reads
 * or writes its fields. The four generic slots Factor0 to Factor3 take a meaning that depends on
 * the wrapper, such as safety, combination, frequent and quasi-permanent factors. Serializing a
 * wrapper writes only its record. DeserializationProxy reads the record back, rebuilds it and
 * picks the wrapper class from LoadGroupType. Earthquake fields read as "not set" on both the
 * record and the proxy, and setting them to anything else throws.
 */
using System;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Flat storage for every kind of load group; the typed wrappers below decide which fields are
    /// meaningful and what each factor slot stands for.
    /// </summary>
    public class LoadGroupData : ModelObjectWithName
    {
        /// <summary>
        /// Leaves every field at its default, so LoadGroupType stays LGType_Invalid; the LoadGroup
        /// field initialiser uses it as a placeholder.
        /// </summary>
        private LoadGroupData() { }

        /// <summary>
        /// LoadGroupType has only a getter, so this is the only place it is set. The EQ arguments
        /// pass through setters that throw unless they are LG_EQ_NotSet and null.
        /// FireCombinationFacQ1 is stored but reads back as INVALID unless loadGroupType is
        /// LGType_EN_Fire.
        /// </summary>
        private LoadGroupData(string name, eLoadGroupType loadGroupType, float factor0, float factor1, float factor2, float factor3, bool combinableAccidental, bool combinableCases, bool liveLoadLimit = false, eLoadGroupType floodZone = eLoadGroupType.LGType_Invalid, eLG_EQType eQ_Type = eLG_EQType.LG_EQ_NotSet, ModelObject eQ_Effect = null, bool fire_Expansion = false, eFireCombinationFacQ1 fireCombinationFacQ1 = eFireCombinationFacQ1.INVALID)
        {
            Name = name;
            LoadGroupType = loadGroupType;
            Factor0 = factor0;
            Factor1 = factor1;
            Factor2 = factor2;
            Factor3 = factor3;
            CombinableAccidental = combinableAccidental;
            CombinableCases = combinableCases;
            LiveLoadLimit = liveLoadLimit;
            FloodZone = floodZone;
            EQ_Type = eQ_Type;
            EQ_Effect = eQ_Effect;
            Fire_Expansion = fire_Expansion;
            FireCombinationFacQ1 = fireCombinationFacQ1;
        }

        /// <summary>
        /// Flat mirror of the record that the serializer fills property by property;
        /// DeserializeDerived then turns it into the matching typed LoadGroup wrapper.
        /// </summary>
        public class DeserializationProxy : CSModelObjectProxy<LoadGroup>
        {
            public virtual float Factor0 { get; set; }

            public virtual float Factor1 { get; set; }

            public virtual float Factor2 { get; set; }

            public virtual float Factor3 { get; set; }

            public bool CombinableAccidental { get; set; }

            public bool CombinableCases { get; set; }

            public bool LiveLoadLimit { get; set; }

            /// <summary>
            /// Keeps the same rule as the record's EQ_Type: reads always return LG_EQ_NotSet, so
            /// DeserializeDerived never passes a value that would make the record's setter throw.
            /// </summary>
            public eLG_EQType EQ_Type
            {
                get
                {
                    return eLG_EQType.LG_EQ_NotSet;
                }
                set
                {
                    // EQ is not part of the APIStructure (see ELG_EQType in ELobjEnums)...
                    if (value != eLG_EQType.LG_EQ_NotSet)
                        throw new NotImplementedException("Earthquake is not supported by the API");
                }
            }

            /// <summary>
            /// Reads always return null, so the record built in DeserializeDerived always gets a
            /// null EQ_Effect.
            /// </summary>
            public ModelObject EQ_Effect
            {
                get
                {
                    return null;
                }
                set
                {
                    // EQ is not part of the APIStructure (see ELG_EQType in ELobjEnums)...
                    if (value != null)
                        throw new NotImplementedException("Earthquake is not supported by the API");
                }
            }

            public bool Fire_Expansion { get; set; }

            /// <summary>
            /// Defaults to an empty string so a group without a stored name still gets a non-null
            /// Name.
            /// </summary>
            public virtual string Name { get; set; } = "";
            /// <summary>
            /// Stays LGType_Invalid until the serializer assigns a type, which IsSetDerived uses to
            /// tell whether anything was read.
            /// </summary>
            public virtual eLoadGroupType LoadGroupType { get; set; } = eLoadGroupType.LGType_Invalid;
            public eLoadGroupType FloodZone { get; set; } = eLoadGroupType.LGType_Invalid;
            public eFireCombinationFacQ1 FireCombinationFacQ1 { get; set; } = eFireCombinationFacQ1.INVALID;
            /// <summary>
            /// Reports the proxy as filled only once a real group type has been read; a proxy still
            /// at LGType_Invalid counts as not set.
            /// </summary>
            protected override bool IsSetDerived
            {
                get { return LoadGroupType != eLoadGroupType.LGType_Invalid; }
            }

            /// <summary>
            /// Builds a LoadGroupData from the proxy values and wraps it in the class that matches
            /// LoadGroupType. For example, LGType_EN_W with factors 1.5, 0.6, 0.2, 0 gives a Wind
            /// whose SafetyFactor is 1.5 and CombinationFactor is 0.6.
            /// </summary>
            protected override LoadGroupData.LoadGroup DeserializeDerived()
            {
                LoadGroupData loadGroup = new LoadGroupData(Name, LoadGroupType, Factor0, Factor1, Factor2, Factor3, CombinableAccidental, CombinableCases, LiveLoadLimit, FloodZone, EQ_Type, EQ_Effect, Fire_Expansion, FireCombinationFacQ1);
                // The constructor takes no guids, so identity and owner are copied separately; the
                // wrapper's InstanceGuid and OwnerGuid then read them through the record.
                loadGroup.InstanceGuid = InstanceGuid;
                loadGroup.OwnerGuid = OwnerGuid;
                // Each supported type maps to exactly one wrapper, which shares the record built
                // above instead of copying it.
                switch (LoadGroupType)
                {
                    case eLoadGroupType.LGType_EN_P:
                        return new LoadGroupData.Permanent(loadGroup);
                    case eLoadGroupType.LGType_EN_T:
                        return new LoadGroupData.Variable(loadGroup);
                    case eLoadGroupType.LGType_EN_A:
                        return new LoadGroupData.Accidental(loadGroup);
                    case eLoadGroupType.LGType_EN_AS:
                        return new LoadGroupData.AccidentalSnow(loadGroup);
                    case eLoadGroupType.LGType_EN_C:
                        return new LoadGroupData.Crane(loadGroup);
                    case eLoadGroupType.LGType_EN_Fire:
                        return new LoadGroupData.Fire(loadGroup);
                    case eLoadGroupType.LGType_EN_M:
                        return new LoadGroupData.Meteorological(loadGroup);
                    case eLoadGroupType.LGType_EN_S:
                        return new LoadGroupData.Snow(loadGroup);
                    case eLoadGroupType.LGType_EN_W:
                        return new LoadGroupData.Wind(loadGroup);
                    // LGType_Invalid and any type not listed above end here, so an unknown group
                    // type stops deserialization with an exception.
                    default:
                        throw new NotImplementedException("This LoadGroup type is not implemented: " + LoadGroupType.ToString());
                }
            } // DeserializeDerived
        }

        /// <summary>
        /// Generic slot: Permanent reads it as the unfavourable factor, and the variable-type
        /// wrappers and Crane read it as the safety factor.
        /// </summary>
        public virtual float Factor0 { get; set; }

        /// <summary>
        /// Permanent reads it as the favourable factor; the other factor-based wrappers read it as
        /// the combination factor.
        /// </summary>
        public virtual float Factor1 { get; set; }

        /// <summary>
        /// Frequent-load factor for the wrappers that expose it.
        /// </summary>
        public virtual float Factor2 { get; set; }

        /// <summary>
        /// Quasi-permanent factor for the wrappers that expose it.
        /// </summary>
        public virtual float Factor3 { get; set; }

        /// <summary>
        /// Read-only after construction, so a record cannot change type; the fire-factor getter and
        /// the proxy's wrapper choice both depend on it.
        /// </summary>
        public virtual eLoadGroupType LoadGroupType { get; } = eLoadGroupType.LGType_Invalid;


        public bool CombinableAccidental { get; set; }

        public bool CombinableCases { get; set; }

        public bool LiveLoadLimit { get; set; }

        public eLoadGroupType FloodZone { get; set; } = eLoadGroupType.LGType_Invalid;

        /// <summary>
        /// Always reads LG_EQ_NotSet, and writing any other value throws NotImplementedException,
        /// so earthquake data cannot be held here.
        /// </summary>
        public eLG_EQType EQ_Type
        {
            get
            {
                return eLG_EQType.LG_EQ_NotSet;
            }
            set
            {
                // EQ is not part of the APIStructure (see ELG_EQType in ELobjEnums)...
                if (value != eLG_EQType.LG_EQ_NotSet)
                    throw new NotImplementedException("Earthquake is not supported by the API");
            }
        }

        /// <summary>
        /// Always reads null, and assigning a non-null object throws.
        /// </summary>
        public ModelObject EQ_Effect
        {
            get
            {
                return null;
            }
            set
            {
                // EQ is not part of the APIStructure (see ELG_EQType in ELobjEnums)...
                if (value != null)
                    throw new NotImplementedException("Earthquake is not supported by the API");
            }
        }

        public bool Fire_Expansion { get; set; }

        /// <summary>
        /// Fallback used when a fire group is built without an explicit value; Fire() passes
        /// LG_FIRE_Psi21Q1 instead, so that constructor overrides it.
        /// </summary>
        private eFireCombinationFacQ1 _fireCombinationFacQ1 = eFireCombinationFacQ1.LG_FIRE_Psi11Q1;
        public eFireCombinationFacQ1 FireCombinationFacQ1
        {
            get
            {
                // Non-fire groups always report INVALID whatever was stored, so serialized output
                // carries a fire factor only for fire groups.
                return LoadGroupType != eLoadGroupType.LGType_EN_Fire ? eFireCombinationFacQ1.INVALID : _fireCombinationFacQ1;
            }
            set
            {
                _fireCombinationFacQ1 = value;
            }
        }

        /// <summary>
        /// Always true, so LoadGroup.IsValid depends only on the wrapper's IsValidDerived.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the record as it is; wrappers call this path through LoadGroup.Serialize with
        /// their shared record.
        /// </summary>
        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        /// <summary>
        /// Base of the typed wrappers. It holds no data of its own and sends name, identity,
        /// validation and serialization to the shared record.
        /// </summary>
        public abstract class LoadGroup : ModelObject
        {
            /// <summary>
            /// The initialiser object is replaced in every constructor shown, because each one
            /// passes a record to the base constructor.
            /// </summary>
            protected readonly LoadGroupData _base = new LoadGroupData();
            protected LoadGroup(LoadGroupData _base)
            {
                this._base = _base;
            }

            public string Name
            {
                get { return _base.Name; }
                set { _base.Name = value; }
            }

            /// <summary>
            /// Delegating identity to the record keeps the wrapper and the serialized record under
            /// the same guid.
            /// </summary>
            public override Guid InstanceGuid
            {
                get { return _base.InstanceGuid; }
                set { _base.InstanceGuid = value; }
            }

            public override Guid OwnerGuid
            {
                get { return _base.OwnerGuid; }
                // Protected, so only wrapper code can move a group to another owner; the proxy
                // sets OwnerGuid on the record directly.
                protected set { _base.OwnerGuid = value; }
            }

            protected abstract bool IsValidDerived();

            /// <summary>
            /// Sealed so that every wrapper combines the record check with its own check and cannot
            /// bypass the record.
            /// </summary>
            public sealed override bool IsValid()
            {
                return _base.IsValid() && IsValidDerived();
            }

            /// <summary>
            /// Writes only the record, not the wrapper, so the stored form is the same for all
            /// wrapper types and the proxy rebuilds the wrapper from LoadGroupType.
            /// </summary>
            public override void Serialize(ISerializer serializer)
            {
                serializer.Serialize(_base);
            }
        }

        /// <summary>
        /// Permanent load group: Factor0 and Factor1 are the unfavourable and favourable factors,
        /// and both are read-only here.
        /// </summary>
        public class Permanent : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return this._base.LoadGroupType; }
            }

            /// <summary>
            /// Widens the stored float to double; the default is 1.35.
            /// </summary>
            public Double UnfavorableFactor
            {
                get { return _base.Factor0; }
            }

            public Double FavorableFactor
            {
                get { return _base.Factor1; }
            }

            /// <summary>
            /// Defaults: unfavourable 1.35, favourable 1, other slots 1, cases combinable,
            /// live-load limit off.
            /// </summary>
            public Permanent() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_P, 1.35f, 1, 1, 1, false, true)) { }
            /// <summary>
            /// Applies the defaults through this() first and then sets only the name.
            /// </summary>
            public Permanent(string name = "")
                : this()
            {
                Name = name;
            }

            /// <summary>
            /// Wraps an existing record without copying it; DeserializeDerived uses it.
            /// </summary>
            internal Permanent(LoadGroupData loadGroup) : base(loadGroup) { }

            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Permanent Load group, with safety factors: unfavorable="
                    + UnfavorableFactor.ToString()
                    + " favorable=" + FavorableFactor.ToString()
                    + " and Guid:" + InstanceGuid.ToString();
            }
        }

        /// <summary>
        /// Variable (LGType_EN_T) group. The safety factor is read-only, and the combination,
        /// frequent and quasi-permanent factors can be edited.
        /// </summary>
        public class Variable : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }

            /// <summary>
            /// No setter, so the safety factor keeps the value from construction or
            /// deserialization, 1.5 by default.
            /// </summary>
            public float SafetyFactor
            {
                get { return _base.Factor0; }
            }

            public float CombinationFactor
            {
                get { return _base.Factor1; }
                set { _base.Factor1 = value; }
            }

            public float FrequentLoadFactor
            {
                get { return _base.Factor2; }
                set { _base.Factor2 = value; }
            }

            public float QuasiPermanentFactor
            {
                get { return _base.Factor3; }
                set { _base.Factor3 = value; }
            }

            public bool CombinableCases
            {
                get { return _base.CombinableCases; }
                set { _base.CombinableCases = value; }
            }

            /// <summary>
            /// Defaults: safety 1.5, combination 0.7, frequent 0.5, quasi-permanent 0.3, cases not
            /// combinable, live-load limit on.
            /// </summary>
            public Variable() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_T, 1.5f, 0.7f, 0.5f, 0.3f, false, false, true)) { }
            /// <summary>
            /// Starts from the defaults and overwrites three factors. For example, new
            /// Variable(0.6f, 0.4f, 0.2f, true) keeps safety 1.5 and sets Factor1 0.6, Factor2 0.4
            /// and Factor3 0.2.
            /// </summary>
            public Variable(float combinationFactor, float frequentLoadFactor, float quasiPermanentFactor, bool combinableCases, string name = "")
                : this()
            {
                this.CombinationFactor = combinationFactor;
                this.FrequentLoadFactor = frequentLoadFactor;
                this.QuasiPermanentFactor = quasiPermanentFactor;
                this.CombinableCases = combinableCases;
                this.Name = name;

            }

            internal Variable(LoadGroupData loadGroup) : base(loadGroup) { }

            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                // Builds a one-line summary of the four factors, whether cases combine, and the
                // guid.
                return "Variable Load group, with factors: safety=" + SafetyFactor.ToString()
                    + " combination=" + CombinationFactor.ToString()
                    + " frequent-load=" + FrequentLoadFactor.ToString()
                    + " quasi-permanent=" + QuasiPermanentFactor.ToString()
                    + ". It's loadcases " + (CombinableCases ? "can" : "can't") + " be combined together."
                    + " Guid:" + InstanceGuid.ToString();

            }
        }

        /// <summary>
        /// Meteorological (LGType_EN_M) group with the same factor layout and defaults as Variable;
        /// only the stored type differs.
        /// </summary>
        public class Meteorological : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }
            public float SafetyFactor
            {
                get { return _base.Factor0; }
            }

            public float CombinationFactor
            {
                get { return _base.Factor1; }
                set { _base.Factor1 = value; }
            }

            public float FrequentLoadFactor
            {
                get { return _base.Factor2; }
                set { _base.Factor2 = value; }
            }

            public float QuasiPermanentFactor
            {
                get { return _base.Factor3; }
                set { _base.Factor3 = value; }
            }

            public bool CombinableCases
            {
                get { return _base.CombinableCases; }
                set { _base.CombinableCases = value; }
            }

            /// <summary>
            /// Defaults match Variable: 1.5, 0.7, 0.5, 0.3, live-load limit on.
            /// </summary>
            public Meteorological() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_M, 1.5f, 0.7f, 0.5f, 0.3f, false, false, true)) { }
            public Meteorological(float combinationFactor, float frequentLoadFactor, float quasiPermanentFactor, bool combinableCases, string name = "")
                : this()
            {
                this.CombinationFactor = combinationFactor;
                this.FrequentLoadFactor = frequentLoadFactor;
                this.QuasiPermanentFactor = quasiPermanentFactor;
                this.CombinableCases = combinableCases;
                this.Name = name;

            }

            /// <summary>
            /// Used by DeserializeDerived for LGType_EN_M records.
            /// </summary>
            internal Meteorological(LoadGroupData loadGroup) : base(loadGroup) { }


            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Meteorological Load group, with factors: safety=" + SafetyFactor.ToString()
                    + " combination=" + CombinationFactor.ToString()
                    + " frequent-load=" + FrequentLoadFactor.ToString()
                    + " quasi-permanent=" + QuasiPermanentFactor.ToString()
                    + ". It's loadcases " + (CombinableCases ? "can" : "can't") + " be combined together."
                    + " Guid:" + InstanceGuid.ToString();
            }
        }

        /// <summary>
        /// Wind (LGType_EN_W) group. It has the same factor layout as Variable but no
        /// CombinableCases property, so that flag stays at the constructor's false.
        /// </summary>
        public class Wind : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }
            public float SafetyFactor
            {
                get { return _base.Factor0; }
            }

            public float CombinationFactor
            {
                get { return _base.Factor1; }
                set { _base.Factor1 = value; }
            }

            public float FrequentLoadFactor
            {
                get { return _base.Factor2; }
                set { _base.Factor2 = value; }
            }

            public float QuasiPermanentFactor
            {
                get { return _base.Factor3; }
                set { _base.Factor3 = value; }
            }
            /// <summary>
            /// Defaults: safety 1.5, combination 0.6, frequent 0.2, quasi-permanent 0.
            /// </summary>
            public Wind() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_W, 1.5f, 0.6f, 0.2f, 0, false, false, true)) { }
            /// <summary>
            /// Overwrites the three editable factors; the safety factor stays 1.5.
            /// </summary>
            public Wind(float combinationFactor, float frequentLoadFactor, float quasiPermanentFactor, string name = "")
                : this()
            {
                this.CombinationFactor = combinationFactor;
                this.FrequentLoadFactor = frequentLoadFactor;
                this.QuasiPermanentFactor = quasiPermanentFactor;
                this.Name = name;

            }

            internal Wind(LoadGroupData loadGroup) : base(loadGroup) { }

            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Wind Load group, with factors: safety=" + SafetyFactor.ToString()
                    + " combination=" + CombinationFactor.ToString()
                    + " frequent-load=" + FrequentLoadFactor.ToString()
                    + " quasi-permanent=" + QuasiPermanentFactor.ToString()
                    + ". Guid:" + InstanceGuid.ToString();
            }
        }

        /// <summary>
        /// Snow (LGType_EN_S) group, laid out like Wind with different default factors.
        /// </summary>
        public class Snow : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }
            public float SafetyFactor
            {
                get { return _base.Factor0; }
            }

            public float CombinationFactor
            {
                get { return _base.Factor1; }
                set { _base.Factor1 = value; }
            }

            public float FrequentLoadFactor
            {
                get { return _base.Factor2; }
                set { _base.Factor2 = value; }
            }

            public float QuasiPermanentFactor
            {
                get { return _base.Factor3; }
                set { _base.Factor3 = value; }
            }

            /// <summary>
            /// Defaults: safety 1.5, combination 0.5, frequent 0.2, quasi-permanent 0.
            /// </summary>
            public Snow() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_S, 1.5f, 0.5f, 0.2f, 0, false, false, true)) { }
            public Snow(float combinationFactor, float frequentLoadFactor, float quasiPermanentFactor, string name = "")
                : this()
            {
                this.CombinationFactor = combinationFactor;
                this.FrequentLoadFactor = frequentLoadFactor;
                this.QuasiPermanentFactor = quasiPermanentFactor;
                this.Name = name;
            }

            internal Snow(LoadGroupData loadGroup) : base(loadGroup) { }

            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Snow Load group, with factors: safety=" + SafetyFactor.ToString()
                    + " combination=" + CombinationFactor.ToString()
                    + " frequent-load=" + FrequentLoadFactor.ToString()
                    + " quasi-permanent=" + QuasiPermanentFactor.ToString()
                    + ". Guid:" + InstanceGuid.ToString();
            }
        }

        /// <summary>
        /// Accidental (LGType_EN_A) group. It exposes no factors, so all four slots stay as
        /// constructed, zero by default.
        /// </summary>
        public class Accidental : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }

            /// <summary>
            /// All factor slots zero, cases not combinable, live-load limit on.
            /// </summary>
            public Accidental() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_A, 0, 0, 0, 0, false, false, true)) { }
            public Accidental(string name = "")
                : this()
            {
                Name = name;
            }

            internal Accidental(LoadGroupData loadGroup) : base(loadGroup) { }

            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Accidental Load group, Guid:" + InstanceGuid.ToString();
            }

        }

        /// <summary>
        /// Accidental snow (LGType_EN_AS) group, with the same zero-factor layout as Accidental.
        /// </summary>
        public class AccidentalSnow : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }
            public AccidentalSnow() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_AS, 0f, 0f, 0f, 0f, false, false, true)) { }
            public AccidentalSnow(string name = "")
                : this()
            {
                Name = name;
            }

            /// <summary>
            /// Used by DeserializeDerived for LGType_EN_AS records.
            /// </summary>
            internal AccidentalSnow(LoadGroupData loadGroup) : base(loadGroup) { }


            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "AccidentalSnow Load group, Guid:" + InstanceGuid.ToString();
            }

        }

        /// <summary>
        /// Fire (LGType_EN_Fire) group. It exposes no factors, only the expansion flag and the Q1
        /// combination factor choice.
        /// </summary>
        public class Fire : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }

            public bool Fire_Expansion
            {
                get { return _base.Fire_Expansion; }
                set { _base.Fire_Expansion = value; }
            }

            /// <summary>
            /// Reads through the record getter, which returns the stored value only because this
            /// record's type is LGType_EN_Fire.
            /// </summary>
            public eFireCombinationFacQ1 FireCombinationFacQ1
            {
                get { return _base.FireCombinationFacQ1; }
                set { _base.FireCombinationFacQ1 = value; }
            }

            /// <summary>
            /// Zero factors, no expansion, and LG_FIRE_Psi21Q1 as the Q1 factor choice, which
            /// replaces the record's Psi11 fallback.
            /// </summary>
            public Fire() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_Fire, 0f, 0f, 0f, 0f, false, false, true, eLoadGroupType.LGType_Invalid, eLG_EQType.LG_EQ_NotSet, null, false, eFireCombinationFacQ1.LG_FIRE_Psi21Q1)) { }
            /// <summary>
            /// Runs the defaults first and then replaces the expansion flag, Q1 choice and name.
            /// </summary>
            public Fire(bool fire_Expansion, eFireCombinationFacQ1 fireCombinationFacQ1, string name = "")
                : this()
            {
                Fire_Expansion = fire_Expansion;
                FireCombinationFacQ1 = fireCombinationFacQ1;
                Name = name;
            }

            internal Fire(LoadGroupData loadGroup) : base(loadGroup) { }


            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                // Prints the two known Q1 choices as "Psi.1.1" and "Psi.2.1" and falls back to the
                // enum name for any other value, such as INVALID.
                return "Fire Load group, " + (Fire_Expansion ? "considering" : "Not considering") + " indirect actions caused by thermal expansion. Factor of Q1 variable action: " + (FireCombinationFacQ1 == eFireCombinationFacQ1.LG_FIRE_Psi11Q1 ? "Psi.1.1" : FireCombinationFacQ1 == eFireCombinationFacQ1.LG_FIRE_Psi21Q1 ? "Psi.2.1" : FireCombinationFacQ1.ToString()) + ". Guid:" + InstanceGuid.ToString();
            }

        }

        /// <summary>
        /// Crane (LGType_EN_C) group. Unlike the other factor-based wrappers, its safety factor can
        /// be set.
        /// </summary>
        public class Crane : LoadGroup
        {
            public eLoadGroupType LoadGroupType
            {
                get { return _base.LoadGroupType; }
            }
            /// <summary>
            /// Settable, so a crane group can use a safety factor other than the 1.35 default.
            /// </summary>
            public float SafetyFactor
            {
                get { return _base.Factor0; }
                set { _base.Factor0 = value; }
            }

            public float CombinationFactor
            {
                get { return _base.Factor1; }
                set { _base.Factor1 = value; }
            }

            public float FrequentLoadFactor
            {
                get { return _base.Factor2; }
                set { _base.Factor2 = value; }
            }

            public float QuasiPermanentFactor
            {
                get { return _base.Factor3; }
                set { _base.Factor3 = value; }
            }

            /// <summary>
            /// Defaults: safety 1.35, combination 1, frequent 0.9, quasi-permanent 0.
            /// </summary>
            public Crane() : base(new LoadGroupData("", eLoadGroupType.LGType_EN_C, 1.35f, 1, .9f, 0, false, false, true)) { }
            /// <summary>
            /// Overwrites all four factors after the defaults. For example, new Crane(1.5f, 1f,
            /// 0.8f, 0f) ends with Factor0 1.5 and Factor2 0.8.
            /// </summary>
            public Crane(float safetyFactor, float combinationFactor, float frequentLoadFactor, float quasiPermanentFactor, string name = "")
                : this()
            {
                this.SafetyFactor = safetyFactor;
                this.CombinationFactor = combinationFactor;
                this.FrequentLoadFactor = frequentLoadFactor;
                this.QuasiPermanentFactor = quasiPermanentFactor;
                this.Name = name;

            }

            internal Crane(LoadGroupData loadGroup) : base(loadGroup) { }


            // NOTHING SHOULD BE DONE HERE...
            protected override bool IsValidDerived()
            {
                return true;
            }

            public override string ToString()
            {
                return "Crane Load group, with factors: safety=" + SafetyFactor.ToString()
                    + " combination=" + CombinationFactor.ToString()
                    + " frequent-load=" + FrequentLoadFactor.ToString()
                    + " quasi-permanent=" + QuasiPermanentFactor.ToString()
                    + ". Guid:" + InstanceGuid.ToString();
            }
        }
    }
}
