/*
 * Wraps a Point3D as a layered model object, exposing its coordinates and serializing through a
 * nested proxy. Assigning Value raises OnValueChanged. Deserialization rebuilds a Node through a
 * private constructor that writes the field directly and restores the stored InstanceGuid and
 * owner. The proxy keeps coordinates as NaN until they are set and yields a Node only when all
 * three are present.
 */
using System;
using System.Collections.Generic;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using static NorroRex.ModelObjects.Geometry.Node;

namespace NorroRex.ModelObjects.Geometry
{
    public class Node : ModelObjectWithLayer, IPortionable
    {
        private Point3D value;
        /// <summary>
        /// Every assignment through this setter, including those in the public constructors, calls
        /// OnValueChanged with null arguments.
        /// </summary>
        public Point3D Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
                OnValueChanged(null, null);
            }
        }

        public double X => value.X;
        public double Y => value.Y;
        public double Z => value.Z;

        public Node()
        {
            Value = new Point3D();
        }

        public Node(double x, double y, double z)
        {
            Value = new Point3D(x, y, z);
        }

        /// <summary>
        /// Only this constructor and the one chaining to it call InitGUIDs; the parameterless and
        /// x, y, z constructors do not.
        /// </summary>
        public Node(Point3D point3d)
        {
            Value = point3d;
            InitGUIDs();
        }

        public Node(Point3D point3d, Guid ownerGuid) : this(point3d)
        {
            OwnerGuid = ownerGuid;
        }

        public Node(double x, double y, double z, Guid ownerGuid) : this(x, y, z)
        {
            OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// The proxy uses this constructor. It assigns the field rather than Value, so no change
        /// notification fires while loading, and a null owner becomes Guid.Empty.
        /// </summary>
        private Node(double x, double y, double z, Guid instanceGuid, Guid? ownerGuid)
        {
            value = new Point3D(x, y, z);
            InstanceGuid = instanceGuid;
            OwnerGuid = ownerGuid ?? Guid.Empty;
        }

        public override void Serialize(ISerializer serializer)
        {
            // Passes this Node to the serializer, which does the writing.
            serializer.Serialize(this);
        }

        public override string ToString()
        {
            return "CSPoint:" + Value.ToString();
        }

        /// <summary>
        /// A Node with an empty InstanceGuid is invalid before the base checks are even consulted.
        /// </summary>
        public override bool IsValid()
        {
            if (this.InstanceGuid == Guid.Empty)
            {
                return false;
            }
            return base.IsValid();
        }

        /// <summary>
        /// This hook and the layer hook below do nothing for a Node, so recursive owner and layer
        /// updates stop here.
        /// </summary>
        protected override void SetOwnerGuidRecursiveDerived(Guid ownerGuid, HashSet<ModelObject> alreadyDone)
        {
        }

        protected override void SetLayerRecursiveDerived(ILayer layer, HashSet<ModelObjectWithLayer> alreadyDone)
        {
        }

        public class CSPoint3dProxy : CSModelObjectLayeredProxy<Node>
        {
            /// <summary>
            /// NaN marks a coordinate that has not been assigned.
            /// </summary>
            double _x = double.NaN;
            double _y = double.NaN;
            double _z = double.NaN;

            public double X
            {
                get { return _x; }
                set { _x = value; }
            }

            public double Y
            {
                get { return _y; }
                set { _y = value; }
            }

            public double Z
            {
                get { return _z; }
                set { _z = value; }
            }

            /// <summary>
            /// Returns null unless all three coordinates are set; being nested, the proxy can call
            /// Node's private constructor.
            /// </summary>
            protected override Node DeserializeLayeredDerived()
            {
                if (IsSetDerived)
                {
                    return new Node(X, Y, Z, InstanceGuid, OwnerGuid);
                }

                return null;
            }

            protected override bool IsSetDerived
            {
                get
                {
                    if (double.IsNaN(X))
                    {
                        return false;
                    }

                    if (double.IsNaN(Y))
                    {
                        return false;
                    }

                    if (double.IsNaN(Z))
                    {
                        return false;
                    }

                    return true;
                }
            }

        }
    }

}
