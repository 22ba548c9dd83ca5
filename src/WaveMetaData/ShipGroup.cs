using System.Collections.Generic;
using System.Runtime.Serialization;
using MitaNex.SpaceShooter.Patterns;

namespace MitaNex.SpaceShooter.WaveMetaData
{
	/// <summary>
	/// Ships that enter together: each leaves Interval seconds after the one before it, from
	/// StartPosition with StartVelocity (vector strings from VectorHelper), and flies the group's
	/// pattern chain.
	/// </summary>
	[DataContract]
	public class ShipGroup
	{
		private List<ShipData> _ships;
		private string _startPosition;
		private string _startVelocity;
		private double _startDelay;
		private double _interval;
		private Pattern _pattern;

		[DataMember]
		public List<ShipData> Ships
		{
			get
			{
				// Created lazily so Ships is never null, as WaveData.Groups is.
				if (_ships == null)
					_ships = new List<ShipData>();
				return _ships;
			}
			set
			{
				_ships = value;
			}
		}
		[DataMember]
		public string StartPosition { get { return _startPosition; } set { _startPosition = value; } }
		[DataMember]
		public string StartVelocity { get { return _startVelocity; } set { _startVelocity = value; } }
		[DataMember]
		public double StartDelay { get { return _startDelay; } set { _startDelay = value; } }
		[DataMember]
		public double Interval { get { return _interval; } set { _interval = value; } }
		[DataMember]
		public Pattern Pattern { get { return _pattern; } set { _pattern = value; } }

		public void AddPattern(Pattern pattern)
		{
			if (Pattern == null)
			{
				Pattern = pattern;
			}
			else
			{
				Pattern currentPattern = Pattern;
				// Walks to the end of the chain so the new pattern runs after all the earlier
				// ones.
				while (currentPattern.NextPattern != null)
				{
					currentPattern = currentPattern.NextPattern;
				}
				currentPattern.NextPattern = pattern;
			}
		}
	}
}
