/*
 * Defines a named load case in a load group, with flags for combination rules, mass conversion and
 * calculation, a direction, a display style and result settings that the case owns. Public code
 * creates it from a load group and combination flags. The nested DeserializationProxy rebuilds it
 * through a private constructor that also restores identifiers and the remaining settings.
 * Validity depends only on the load group.
 */
using System;
using System.Collections.Generic;
using NorroRex.Constants;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.Calculation.Analysis;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    public class LoadCase : ModelObjectWithName, IMassCase, ILoadCombination
    {
        private ModObjRef<Style> _style;
        private ModObjRef<LoadGroupData.LoadGroup> _loadGroup;
        private ModObjRef<ResultSettings> _resultSettings;
        public LoadGroupData.LoadGroup LoadGroup { get => _loadGroup; set => _loadGroup.Set(value); }
        public Style Style { get => _style; set => _style.Set(value); }

        public ResultSettings ResultSettings { get => _resultSettings; set => _resultSettings.Set(value); }
        public bool ConvertToMass { get; set; }
        public bool CanBeFavourable { get; set; }
        public bool NotMainInTransientComb { get; set; }
        public bool NotMainInAccidentalComb { get; set; }
        public bool Calculate { get; set; }
        public eDirection Direction { get;set; } = eDirection.INVALID;

        private LoadCase()
        {
            // The load group and style are referenced as eNotSet, but the result settings are
            // eOwn, so they belong to this case.
            _loadGroup = new ModObjRef<LoadGroupData.LoadGroup>(this, eReferenceType.eNotSet);
            _style = new ModObjRef<Style>(this, eReferenceType.eNotSet);
            // Every case starts with a red style, even when a later constructor replaces it.
            Style = new Style(Color.Red, 0);
            _resultSettings = new ModObjRef<ResultSettings>(this, eReferenceType.eOwn);
        }

        public LoadCase(LoadGroupData.LoadGroup loadGroup, bool canBeFavourable = false, bool notMainInTransientComb = false, 
           bool notMainInAccidentalComb = false, string name = "") : this()
        {
            LoadGroup = loadGroup;
            CanBeFavourable = canBeFavourable;
            NotMainInAccidentalComb = notMainInAccidentalComb;
            NotMainInTransientComb = notMainInTransientComb;
            Name = name;
        }

        private LoadCase(LoadGroupData.LoadGroup loadGroup, bool canBeFavourable, bool notMainInTransientComb,
            bool notMainInAccidentalComb, string name, eDirection direction, bool calculate, bool converToMass, Style style,
            Guid instanceGuid, Guid ownerGuid) : this(loadGroup, canBeFavourable, notMainInTransientComb, notMainInAccidentalComb, name)
        {
            // Runs after the public constructor and replaces the identifiers and the default style
            // with restored values; a null style argument replaces the red default as well.
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
            Direction = direction;
            Calculate = calculate;
            ConvertToMass = converToMass;
            Style = style;
        }

        public override bool IsValid()
        {
            // A missing load group makes the case invalid; no other property is checked.
            return LoadGroup?.IsValid() ?? false;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }

        public override string ToString()
        {
            // A missing load group shows up as an empty name instead of throwing.
            return "LoadCase: " + Name + " In LoadGroup: " + LoadGroup?.Name + 
                   " CanBeFavourable=" + CanBeFavourable + " NotMainInTransient=" + NotMainInTransientComb + 
                   " NotMainInAccidental=" + NotMainInAccidentalComb + " Guid: " + InstanceGuid.ToString();
        }

        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
            // Only the style is given the new owner; alreadyDone is passed along to the shared
            // recursive helper.
            ModelObject.SetOwnerGuidRecursive(ownerGuid, Style, alreadyDone);
        }

        public class DeserializationProxy : CSModelObjectProxy<LoadCase>
        {
            public string Name { get; set; } = "";
            public Style Style { get; set; }
            public LoadGroupData.LoadGroup LoadGroup { get; set; }
            public eDirection Direction { get; set; } = eDirection.INVALID;
            public bool ConvertToMass { get; set; }
            public bool CanBeFavourable { get; set; }
            public bool NotMainInTransientComb { get; set; }
            public bool NotMainInAccidentalComb { get; set; }
            public bool Calculate { get; set; }
            public ResultSettings ResultSettings { get; set; }
            /// <summary>
            /// The proxy can build a LoadCase only once a load group has been read, matching
            /// IsValid.
            /// </summary>
            protected override bool IsSetDerived => LoadGroup != null;

            protected override LoadCase DeserializeDerived()
            {
                // ResultSettings is assigned in an object initializer after the constructor,
                // because the private constructor has no parameter for it.
                return new LoadCase(LoadGroup, CanBeFavourable, NotMainInTransientComb, NotMainInAccidentalComb,
                    Name, Direction, Calculate, ConvertToMass, Style, InstanceGuid, OwnerGuid){ResultSettings = ResultSettings};
            }
        }
    }
}
