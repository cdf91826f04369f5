/*
 * Holds seven float series of a force result (N, Vy, Vz, My, Mz, T and B), which are read-only
 * after construction and filled only through the nested proxy.
 */
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using System;
using System.Collections.Generic;

namespace NorroRex.ModelObjects.Result
{
	public class ForceResult : ModelObject
	{
		/// <summary>
		/// Leaves every series null. The proxy uses the other constructor instead.
		/// </summary>
		private ForceResult()
		{

		}

		private ForceResult(IReadOnlyList<float> n, IReadOnlyList<float> vy, IReadOnlyList<float> vz, IReadOnlyList<float> my, IReadOnlyList<float> mz, IReadOnlyList<float> t, IReadOnlyList<float> b,
			Guid instanceGuid, Guid ownerGuid)
		{
			N = n;
			Vy = vy;
			Vz = vz;
			My = my;
			Mz = mz;
			T = t;
			B = b;
			InstanceGuid = instanceGuid;
			OwnerGuid = ownerGuid;
		}

		public IReadOnlyList<float> N { get; }
		public IReadOnlyList<float> Vy { get; }
		public IReadOnlyList<float> Vz { get; }
		public IReadOnlyList<float> My { get; }
		public IReadOnlyList<float> Mz { get; }
		public IReadOnlyList<float> T { get; }
		public IReadOnlyList<float> B { get;  }

		public override bool IsValid()
		{
			return true;
		}

		public override void Serialize(ISerializer serializer)
		{
		}

		public class DeserializationProxy : CSModelObjectProxy<ForceResult>
		{
			public List<float> N { get; set; } = new List<float>();
			public List<float> Vy { get; set; } = new List<float>();
			public List<float> Vz { get; set; } = new List<float>();
			public List<float> My { get; set; } = new List<float>();
			public List<float> Mz { get; set; } = new List<float>();
			public List<float> T { get; set; } = new List<float>();
			public List<float> B { get; set; } = new List<float>();

			/// <summary>
			/// Always true, so an empty proxy still builds a result, with empty lists rather than
			/// null.
			/// </summary>
			protected override bool IsSetDerived { get => true; }

			protected override ForceResult DeserializeDerived()
			{
				// The arguments are matched by position and all have the same type, so their order
				// must follow the constructor exactly.
				return new ForceResult(N, Vy, Vz, My, Mz, T, B, InstanceGuid, OwnerGuid);
			}
		}
	}
}
