/*
 * Holds one enemy wave as a DataContract object: a name, a challenge-stage flag, a sound cue and
 * an ordered list of ship groups. Each group carries a start position and velocity stored as
 * strings, a list of flight patterns, timing values and a formation target for each ship.
 * CreateDefault builds a seven-group wave of 40 ships (4+4+4+4+8+8+8), with groups entering from
 * behind or from the sides. Duplicate makes an independent copy by writing the object to XML and
 * reading it back.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Web;
using System.IO;
using System.Runtime.Serialization;
using MitaNex.SpaceShooter.Enemies;
using Microsoft.Xna.Framework;
using MitaNex.SpaceShooter.Patterns;
using MitaNex.XnaEngine;

namespace MitaNex.SpaceShooter.WaveMetaData
{
	/// <summary>
	/// Only the [DataMember] properties are serialized; the backing fields are reached through
	/// them.
	/// </summary>
	[DataContract]
	public class WaveData
	{
		private string _name;
		private bool _isChallengeStage;
		private List<ShipGroup> _groups;
		private string _soundCue;

		[DataMember]
		public string Name { get { return _name; } set { _name = value; } }
		[DataMember]
		public bool IsChallengeStage { get { return _isChallengeStage; } set { _isChallengeStage = value; } }
		[DataMember]
		public List<ShipGroup> Groups
		{
			// Created on demand so Groups never returns null. This matters after deserialization,
			// where DataContractSerializer does not run the constructor and the member may be
			// absent.
			get
			{
				if (_groups == null)
					_groups = new List<ShipGroup>();
				return _groups;
			}
			set
			{
				_groups = value;
			}
		}
		[DataMember]
		public string SoundCue { get { return _soundCue; } set { _soundCue = value; } }

		public WaveData()
		{
		}

		public static WaveData CreateDefault()
		{
			WaveData data = new WaveData();
			data.Name = "Wave 1";

			// Ship types are stored as class-name strings rather than Type objects.
			string beeName = typeof(BeeShip).Name;
			string butterflyName = typeof(ButterflyShip).Name;
			string motherName = typeof(MotherShip).Name;

			// The configuration blocks below address groups by index 0–6, so this add order fixes
			// which block applies to which ships.
			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = beeName;
				data.Groups[0].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = butterflyName;
				data.Groups[1].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = motherName;
				data.Groups[2].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = butterflyName;
				data.Groups[3].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = butterflyName;
				data.Groups[4].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = beeName;
				data.Groups[5].Ships.Add(shipData);
			}

			data.Groups.Add(new ShipGroup());
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				ShipData shipData = new ShipData();
				shipData.ShipType = beeName;
				data.Groups[6].Ships.Add(shipData);
			}

			// Shared by every group: the radius passed to each FlyInCircle, and the length of each
			// start velocity vector.
			float loopRadius = 300;
			float flightSpeed = 1000;

			ShipGroup shipGroup = data.Groups[0];
			// Vectors are kept as strings through VectorHelper, so positions live in the
			// serialized data as text.
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(200, 0, -1500));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(0, 0, flightSpeed));
			// Group 0 starts at x = 200 with loops −1 then +1; group 1 mirrors it at x = −200 with
			// +1 then −1, both with a start delay of 0.
			shipGroup.AddPattern(new FlyInCircle(loopRadius, -1, MathHelper.PiOver4));
			shipGroup.AddPattern(new ContinueForward(500));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4 * 5));
			shipGroup.StartDelay = 0;
			shipGroup.Interval = 0.2;
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				// Index 0..3 gives x = −50, 50, −50, 50 and z = −1000, −1000, −900, −900: a 2×2
				// block, since i % 2 picks the column and i / 2 the row.
				shipGroup.Ships[shipIndex].Target = VectorHelper.ConvertVectorToString(
															new Vector3(
																-50 + (shipIndex % 2) * 100,
																0,
																-1000 + (100 * (shipIndex / 2))));
			}

			shipGroup = data.Groups[1];
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(-200, 0, -1500));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(0, 0, flightSpeed));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4));
			shipGroup.AddPattern(new ContinueForward(500));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, -1, MathHelper.PiOver4 * 5));
			shipGroup.StartDelay = 0;
			shipGroup.Interval = 0.2;
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				// Same 2×2 block as group 0, but at z = −1200 and −1100.
				ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-50 + (shipIndex % 2) * 100, 0, -1200 + (100 * (shipIndex / 2))));
			}

			shipGroup = data.Groups[2];
			// Group 2 enters from the left (x = −800) moving along +X, with a longer 10·π/4 loop.
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(-800, 0, -200));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(flightSpeed, 0, 0));
			shipGroup.AddPattern(new ContinueForward(400));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4 * 10));
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			shipGroup.StartDelay = 3;
			shipGroup.Interval = 0.4;
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				// One row: x = −150, −50, 50, 150 at z = −1300.
				ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-150 + (100 * shipIndex), 0, -1300));
			}

			shipGroup = data.Groups[3];
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(-800, 0, -200));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(flightSpeed, 0, 0));
			shipGroup.AddPattern(new ContinueForward(400));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4 * 10));
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			shipGroup.StartDelay = 3.2;
			shipGroup.Interval = 0.4;
			for (int shipIndex = 0; shipIndex < 4; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				// x = −150 or 150 in rows z = −1200 and −1100, flanking group 1's block on both
				// sides.
				ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-150 + (shipIndex % 2) * 300, 0, -1200 + (100 * (shipIndex / 2))));
			}

			shipGroup = data.Groups[4];
			// Group 4 mirrors group 2's entry from the right, with a negated velocity and a −1
			// loop.
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(800, 0, -200));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(-flightSpeed, 0, 0));
			shipGroup.AddPattern(new ContinueForward(400));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, -1, MathHelper.PiOver4 * 10));
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			shipGroup.StartDelay = 8;
			shipGroup.Interval = 0.2;
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				// The first four take x = 250, 350; the last four take x = −350, −250. (shipIndex
				// − 4) / 2 restarts the row count, so both halves use z = −1200 and −1100.
				if (shipIndex < 4)
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(250 + (100 * (shipIndex % 2)), 0, -1200 + (100 * (shipIndex / 2))));
				else
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-350 + (100 * (shipIndex % 2)), 0, -1200 + (100 * ((shipIndex - 4) / 2))));
			}

			shipGroup = data.Groups[5];
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(200, 0, -1500));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(0, 0, flightSpeed));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, -1, MathHelper.PiOver4));
			shipGroup.AddPattern(new ContinueForward(500));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4 * 5));
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			shipGroup.StartDelay = 12;
			shipGroup.Interval = 0.2;
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				if (shipIndex < 4)
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(150 + (shipIndex % 2) * 100, 0, -1000 + (100 * (shipIndex / 2))));
				else
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-250 + (shipIndex % 2) * 100, 0, -1000 + (100 * ((shipIndex - 4) / 2))));
			}

			shipGroup = data.Groups[6];
			shipGroup.StartPosition = VectorHelper.ConvertVectorToString(new Vector3(-200, 0, -1500));
			shipGroup.StartVelocity = VectorHelper.ConvertVectorToString(new Vector3(0, 0, flightSpeed));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, +1, MathHelper.PiOver4));
			shipGroup.AddPattern(new ContinueForward(500));
			shipGroup.AddPattern(new FlyInCircle(loopRadius, -1, MathHelper.PiOver4 * 5));
			shipGroup.AddPattern(new MoveToFormation());
			shipGroup.AddPattern(new Hover());
			shipGroup.StartDelay = 17;
			shipGroup.Interval = 0.2;
			for (int shipIndex = 0; shipIndex < 8; shipIndex++)
			{
				var ship = shipGroup.Ships[shipIndex];
				if (shipIndex < 4)
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(-450 + (shipIndex % 2) * 100, 0, -1000 + (100 * (shipIndex / 2))));
				else
					ship.Target = VectorHelper.ConvertVectorToString(new Vector3(350 + (shipIndex % 2) * 100, 0, -1000 + (100 * ((shipIndex - 4) / 2))));
			}

			return data;
		}

		/// <summary>
		/// Round-trips through DataContractSerializer, so the copy shares no group or ship objects
		/// with the original. A null Name yields just the "Copy of " prefix.
		/// </summary>
		public WaveData Duplicate()
		{
			DataContractSerializer dcs = new DataContractSerializer(typeof(WaveData));
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			XmlWriter writer = new XmlTextWriter(sw);

			dcs.WriteObject(writer, this);

			StringReader sr = new StringReader(sb.ToString());
			XmlReader reader = new XmlTextReader(sr);
			var copy = dcs.ReadObject(reader) as WaveData;
			copy.Name = "Copy of " + this.Name;
			return copy;
		}
	}
}
