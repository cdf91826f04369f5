/*
 * Collects the results for one support point. It holds a reference to the point, a list of
 * per-load-combination results, and three vectors X, Y and Z. OriginObject points back at the
 * support point, so the result can be traced to it. The nested DeserializationProxy turns nine
 * separate numbers into the three vectors, and IsValid defers to the support point's own validity.
 */
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Result
{
    public class PointSupportResult : ModelObject, IResult
    {
        /// <summary>
        /// Both holders are owned by this result and start with the eNotSet reference type.
        /// </summary>
        private ModObjRef<SupportPoint> _supportPoint;
        private ModObjRefList<PointSupportLoadCombResult> _loadCombResults;

        public SupportPoint SupportPoint => _supportPoint;

        public IReadOnlyList<PointSupportLoadCombResult> LoadCombinationResults => _loadCombResults;

        public Vector3D X { get; private set; }

        public Vector3D Y { get; private set; }

        public Vector3D Z { get; private set; }
        /// <summary>
        /// Returns the same support point as the SupportPoint property.
        /// </summary>
        public IModelObject OriginObject => SupportPoint;

        private PointSupportResult()
        {
            _supportPoint = new ModObjRef<SupportPoint>(this, eReferenceType.eNotSet);
            _loadCombResults = new ModObjRefList<PointSupportLoadCombResult>(this, eReferenceType.eNotSet);
        }

        private PointSupportResult(SupportPoint supportPoint, IReadOnlyList<PointSupportLoadCombResult> loadCombResults,
            Vector3D x, Vector3D y, Vector3D z, Guid instanceGuid, Guid ownerGuid) : this()
        {
            _supportPoint.Set(supportPoint);
            _loadCombResults.AddMultiple(loadCombResults);
            X = x;
            Y = y;
            Z = z;
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid;
        }

        public override bool IsValid()
        {
            // Returns false when no support point is set; otherwise it returns whatever that
            // point's IsValid returns.
            return _supportPoint.Get?.IsValid() ?? false;
        }

        public override void Serialize(ISerializer serializer)
        {
            
        }

        public class DeserializationProxy : CSModelObjectProxy<PointSupportResult>
        {
            /// <summary>
            /// Starts empty, so when no per-combination results were read, AddMultiple receives an
            /// empty list.
            /// </summary>
            public List<PointSupportLoadCombResult> LoadCombResults { get; set; } = new List<PointSupportLoadCombResult>();
            public SupportPoint SupportPoint { get; set; }

            /// <summary>
            /// In the nine values, the first letter picks the vector and the second picks its
            /// component; for example, XY becomes the second component of X.
            /// </summary>
            public double XX { get; set; }

            public double XY { get; set; }

            public double XZ { get; set; }

            public double YX { get; set; }

            public double YY { get; set; }

            public double YZ { get; set; }

            public double ZX { get; set; }

            public double ZY { get; set; }

            public double ZZ { get; set; }

            protected override bool IsSetDerived => SupportPoint != null;

            protected override PointSupportResult DeserializeDerived()
            {
                // For example, XX = 1, XY = 0, XZ = 0 gives X = (1, 0, 0). Only SupportPoint has
                // to be present; any unread component stays 0.
                return new PointSupportResult(SupportPoint, LoadCombResults, new Vector3D(XX, XY, XZ), new Vector3D(YX, YY, YZ), new Vector3D(ZX, ZY, ZZ), InstanceGuid, OwnerGuid);
            }
        }
    }
}
