namespace NorroRex.Serialization.Diff
{
	/// <summary>
	/// Two proxies judged equal; ToString shows only A's type and instance id.
	/// </summary>
	public class IdenticalPair
	{
		public ObjProxy A { get; private set; }
		public ObjProxy B { get; private set; }

		public IdenticalPair(ObjProxy a, ObjProxy b)
		{
			A = a;
			B = b;
		}

		public override string ToString() => A.Desc.ObjType + " " + A.InstanceGuid;
	}
}
