using System.Runtime.Serialization;

namespace MitaNex.SpaceShooter.WaveMetaData
{
	/// <summary>
	/// One ship of a group: ShipType is the class name of an enemy in MitaNex.SpaceShooter.Enemies
	/// and Target its formation slot, a vector string from VectorHelper.
	/// </summary>
	[DataContract]
	public class ShipData
	{
		private string _shipType;
		private string _target;

		[DataMember]
		public string ShipType { get { return _shipType; } set { _shipType = value; } }
		[DataMember]
		public string Target { get { return _target; } set { _target = value; } }
	}
}
