/*
 * Holds one design stiffener in a section draft. It stores the owning section, the supported and
 * web plates, a height, and sigmaCr and k values for axial force and bending. It also stores two
 * groups, each either a list of plate segments or a single stiffener reference, and event handlers
 * keep the two forms of a group apart. Objects are built by the internal constructor or by the
 * nested proxy during loading, which also restores the identity GUIDs. IsValid decides whether the
 * assembled references and counts form a usable stiffener.
 */
using NorroRex.Constants;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace NorroRex.ModelObjects.Sections
{
    public class SecDraft_DesignStiffener : General.ModelObject
    {
        /// <summary>
        /// Reference to the owning section draft, created as eOwnedBy, while the other references
        /// below are plain links.
        /// </summary>
        private readonly General.ModelObject.ModObjRef<SecDraft_Section> _secDraftSection;
        /// <summary>
        /// Group 1 and group 2 each have a segment list here and a stiffener reference below, and
        /// the change handlers make the two forms exclusive within a group.
        /// </summary>
        private readonly General.ModelObject.ModObjRefList<IDesignPlateSegment> _plateSegments1;
        private readonly General.ModelObject.ModObjRefList<IDesignPlateSegment> _plateSegments2;
        private readonly General.ModelObject.ModObjRef<SecDraft_Stiffener> _macroStiffener1;
        private readonly General.ModelObject.ModObjRef<SecDraft_Stiffener> _macroStiffener2;
        private readonly General.ModelObject.ModObjRef<SecDraft_PlateSegment> _supportedPlate;
        private readonly General.ModelObject.ModObjRef<SecDraft_PlateSegment> _webPlate;

        public IReadOnlyList<IDesignPlateSegment> PlateSegments1 => _plateSegments1;
        public IReadOnlyList<IDesignPlateSegment> PlateSegments2 => _plateSegments2;
        public SecDraft_Section SecDraft { get => _secDraftSection; private set => _secDraftSection.Set(value); }
        public SecDraft_PlateSegment SupportedPlate { get => _supportedPlate; private set => _supportedPlate.Set(value); }
        public SecDraft_PlateSegment WebPlate { get => _webPlate; private set => _webPlate.Set(value); }
        /// <summary>
        /// Starts as INVALID, so an object made by the parameterless constructor fails IsValid
        /// until a type is given.
        /// </summary>
        public DesignStiffenerType Type { get; private set; } = DesignStiffenerType.INVALID;
        public float Hw { get; private set; }
        public TredMethod TredMethod { get; private set; } = TredMethod.DesignStiffener_Tred_Auto_SigmaCr;
        public double SigmaCr_N { get; private set; }
        public double SigmaCr_M { get; private set; }
        public double K_N { get; private set; }
        public double K_M { get; private set; }

        public SecDraft_DesignStiffener()
        {
            _secDraftSection = new General.ModelObject.ModObjRef<SecDraft_Section>(this, General.eReferenceType.eOwnedBy);

            _plateSegments1 = new General.ModelObject.ModObjRefList<IDesignPlateSegment>(this);
            // The handlers are wired in this constructor, so they also run while the other
            // constructors fill the lists.
            _plateSegments1.CollectionChanged += _plateSegments1_CollectionChanged;

            _plateSegments2 = new General.ModelObject.ModObjRefList<IDesignPlateSegment>(this);
            _plateSegments2.CollectionChanged += _plateSegments2_CollectionChanged;

            _macroStiffener1 = new General.ModelObject.ModObjRef<SecDraft_Stiffener>(this);
            _macroStiffener1.ValueChanged += _macroStiffener1_ValueChanged;

            _macroStiffener2 = new General.ModelObject.ModObjRef<SecDraft_Stiffener>(this);
            _macroStiffener2.ValueChanged += _macroStiffener2_ValueChanged;

            _supportedPlate = new General.ModelObject.ModObjRef<SecDraft_PlateSegment>(this);
            _webPlate = new General.ModelObject.ModObjRef<SecDraft_PlateSegment>(this);
        }

        /// <summary>
        /// The lists are filled first, which fires the Add handlers and empties both stiffener
        /// references, and then the remaining values are set; a null list leaves that group empty.
        /// </summary>
        internal SecDraft_DesignStiffener(List<IDesignPlateSegment> plateSegments1, List<IDesignPlateSegment> plateSegments2, SecDraft_Section secDraft, SecDraft_PlateSegment supportedPlate, SecDraft_PlateSegment webPlate, float hw, TredMethod tredMethod, double sigmaCr_N, double sigmaCr_M, double k_N, double k_M, DesignStiffenerType type) : this()
        {
            if (plateSegments1 != null) _plateSegments1.AddMultiple(plateSegments1);
            if (plateSegments2 != null) _plateSegments2.AddMultiple(plateSegments2);
            SecDraft = secDraft;
            SupportedPlate = supportedPlate;
            WebPlate = webPlate;
            Hw = hw;
            TredMethod = tredMethod;
            SigmaCr_N = sigmaCr_N;
            SigmaCr_M = sigmaCr_M;
            K_N = k_N;
            K_M = k_M;
            Type = type;
        }

        /// <summary>
        /// Private, so only the proxy below calls it: it builds through the internal constructor
        /// and then restores the stored identity GUIDs.
        /// </summary>
        private SecDraft_DesignStiffener(List<IDesignPlateSegment> plateSegments1, List<IDesignPlateSegment> plateSegments2, SecDraft_Section secDraft, SecDraft_PlateSegment supportedPlate, SecDraft_PlateSegment webPlate, float hw, TredMethod tredMethod, double sigmaCr_N, double sigmaCr_M, double k_N, double k_M, DesignStiffenerType type, Guid instanceGuid, Guid ownerGuid)
            : this(plateSegments1, plateSegments2, secDraft, supportedPlate, webPlate, hw, tredMethod, sigmaCr_N, sigmaCr_M, k_N, k_M, type)
        {
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Only an Add action empties the group 1 stiffener reference, so the Clear done by the
        /// stiffener handler below does not loop back here.
        /// </summary>
        private void _plateSegments1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                _macroStiffener1.Clear();
            }
        }

        private void _plateSegments2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                _macroStiffener2.Clear();
            }
        }

        /// <summary>
        /// When a stiffener is set for group 1, its segment list is dropped; the null check keeps a
        /// cleared reference from also wiping the list.
        /// </summary>
        private void _macroStiffener1_ValueChanged(object sender, EventArgs e)
        {
            if (_macroStiffener1.Get == null)
                return;

            _plateSegments1.Clear();
        }

        private void _macroStiffener2_ValueChanged(object sender, EventArgs e)
        {
            if (_macroStiffener2.Get == null)
                return;

            _plateSegments2.Clear();
        }

        /// <summary>
        /// Checks in three stages and returns false at the first failure; every reference in Refs
        /// must point to an object that is itself valid, so an empty reference already fails here.
        /// </summary>
        public override bool IsValid()
        {
            foreach (var r in Refs)
            {
                if (r.Get?.IsValid() != true)
                    return false;
            }

            // Group 1 needs at least one segment, all valid, for every type; group 2 is checked
            // only for DesignStiffener_IntermediateDouble, so that type with an empty
            // PlateSegments2 fails while other types ignore group 2.
            if (Type == DesignStiffenerType.INVALID
                || PlateSegments1.Count <= 0
                || PlateSegments1.Where(o => !o.IsValid()).Count() > 0
                || (Type == DesignStiffenerType.DesignStiffener_IntermediateDouble
                    && (PlateSegments2.Count <= 0
                    || PlateSegments2.Where(o => !o.IsValid()).Count() > 0)))
                return false;

            // The section must be valid, while SupportedPlate and WebPlate are only checked for
            // being set.
            if (SecDraft?.IsValid() != true || SupportedPlate == null || WebPlate == null)
                return false;

            return true;
        }

        public override void Serialize(Serialization.ISerializer serializer) => serializer.Serialize(this);

        public class DeserializationProxy : General.ModelObject.CSModelObjectProxy<SecDraft_DesignStiffener>
        {
            public List<IDesignPlateSegment> PlateSegments1 { get; set; } = new List<IDesignPlateSegment>();
            public List<IDesignPlateSegment> PlateSegments2 { get; set; } = new List<IDesignPlateSegment>();
            public SecDraft_Section SecDraft { get; set; }
            public SecDraft_PlateSegment SupportedPlate { get; set; }
            public SecDraft_PlateSegment WebPlate { get; set; }
            public float Hw { get; set; }
            public TredMethod TredMethod { get; set; } = TredMethod.DesignStiffener_Tred_Auto_SigmaCr;
            public double SigmaCr_N { get; set; }
            public double SigmaCr_M { get; set; }
            public double K_N { get; set; }
            public double K_M { get; set; }
            public DesignStiffenerType Type { get; set; } = DesignStiffenerType.INVALID;

            /// <summary>
            /// Loading goes ahead only with a known type, a section and at least one group 1
            /// segment; a missing SupportedPlate or WebPlate passes here and is rejected later by
            /// IsValid.
            /// </summary>
            protected override bool IsSetDerived => Type != DesignStiffenerType.INVALID
                && SecDraft != null
                && PlateSegments1.Count() > 0;

            protected override SecDraft_DesignStiffener DeserializeDerived() => new SecDraft_DesignStiffener(PlateSegments1, PlateSegments2, SecDraft, SupportedPlate, WebPlate, Hw, TredMethod, SigmaCr_N, SigmaCr_M, K_N, K_M, Type, InstanceGuid, OwnerGuid);
        }

    }
}
