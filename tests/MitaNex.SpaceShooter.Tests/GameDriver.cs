using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using MitaNex.SpaceShooter.Enemies;
using MitaNex.SpaceShooter.Patterns;
using MitaNex.SpaceShooter.WaveMetaData;
using MitaNex.XnaEngine;
using Xunit;

// The stand-in's keyboard and screen are standard input and output, shared by every game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MitaNex.SpaceShooter.Tests
{
    /// <summary>
    /// Runs a game as Program does, one line of keys a frame, with each frame's keys chosen by a
    /// script that sees the game; the script ends the input by returning null.
    /// </summary>
    internal static class GameDriver
    {
        public static string Run(SpaceShooterGame game, Func<int, string> script)
        {
            return Run(new ScriptedKeyboard(script), game.Run);
        }

        /// <summary>
        /// Runs a game on the given keys and returns what it wrote: its screens and cues.
        /// </summary>
        public static string Run(TextReader keys, Action run)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter screen = new StringWriter();
            Console.SetIn(keys);
            Console.SetOut(screen);
            try
            {
                run();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return screen.ToString();
        }

        public static SpaceShooterGame NewGame()
        {
            File.Delete(Path.Combine(StorageContainer.TitleLocation, "HighScores.xml"));
            return new SpaceShooterGame();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static PlayerShip Ship(SpaceShooterGame game, int number)
        {
            return Field<PlayerShip>(game.Player, "_playerShip" + number);
        }

        /// <summary>
        /// Keys that take the first ship out of the line of enemy missiles, else under the target,
        /// firing on every other frame once there.
        /// </summary>
        public static string Hunt(SpaceShooterGame game, EnemyShip target, int frame)
        {
            PlayerShip ship = Ship(game, 1);
            foreach (EnemyShip enemy in game.Wave.Ships)
            {
                foreach (Missile missile in enemy.Missiles)
                {
                    if (missile.IsAlive && Math.Abs(missile.Position.X - ship.Position.X) < 80)
                    {
                        return missile.Position.X > ship.Position.X ? "Left" : "Right";
                    }
                }
            }
            float distance = target.Position.X - ship.Position.X;
            if (Math.Abs(distance) > 10)
            {
                return distance < 0 ? "Left" : "Right";
            }
            return frame % 2 == 0 ? "Space" : "";
        }

        /// <summary>
        /// Loads these waves, in order, through the game's LoadWaves.
        /// </summary>
        public static void LoadWaves(SpaceShooterGame game, params WaveData[] data)
        {
            WaveDataCollection waves = new WaveDataCollection();
            waves.AddRange(data);
            game.LoadWaves(waves);
        }

        /// <summary>
        /// A group that flies straight to its slots from the far edge and hovers there for at least
        /// the given number of times two seconds, armed where asked.
        /// </summary>
        public static void AddGroup(WaveData wave, string shipType, Vector3 target, bool armed, int hovers)
        {
            ShipGroup group = new ShipGroup();
            group.StartPosition = new Vector3(target.X, 0, -1900).ConvertVectorToString();
            group.StartVelocity = new Vector3(0, 0, 1000).ConvertVectorToString();
            group.AddPattern(new MoveToFormation());
            if (armed)
            {
                group.AddPattern(new ArmWeapons());
            }
            for (int i = 0; i < hovers; i++)
            {
                group.AddPattern(new Hover());
            }
            ShipData ship = new ShipData();
            ship.ShipType = shipType;
            ship.Target = target.ConvertVectorToString();
            group.Ships.Add(ship);
            wave.Groups.Add(group);
        }

        private class ScriptedKeyboard : TextReader
        {
            private readonly Func<int, string> _script;
            private int _frame;

            public ScriptedKeyboard(Func<int, string> script)
            {
                _script = script;
            }

            public override string ReadLine()
            {
                // No script here runs this long: a game that never gets there is ended.
                return ++_frame > 20000 ? null : _script(_frame);
            }
        }
    }
}
