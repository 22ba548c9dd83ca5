using System.Collections.Generic;

namespace MitaNex.SpaceShooter.WaveMetaData
{
	public class WaveDataCollection : List<WaveData>
	{
		/// <summary>
		/// One wave per WaveData, in the collection's order.
		/// </summary>
		public static List<Wave> CreateWaves(SpaceShooterGame game, WaveDataCollection data)
		{
			List<Wave> waves = new List<Wave>();
			foreach (WaveData waveData in data)
			{
				waves.Add(new Wave(game, waveData));
			}
			return waves;
		}
	}
}
