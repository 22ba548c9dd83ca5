/*
 * Checks the game rules through xUnit facts: the high score list, deep copies of wave data, the
 * flight pattern hand-offs, the explosion lifetime and the starfield drift. Pattern tests step a
 * ship's current pattern by hand with a fixed frame, and each pattern replaces itself on the ship
 * by its NextPattern. Tests that need a running game build one with GameDriver.NewGame and step it
 * with GameDriver.Run, reading private fields through GameDriver.Field.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MitaNex.SpaceShooter.Enemies;
using MitaNex.SpaceShooter.Patterns;
using MitaNex.SpaceShooter.WaveMetaData;
using MitaNex.XnaEngine;
using Xunit;

namespace MitaNex.SpaceShooter.Tests
{
    /// <summary>
    /// The rules that play rests on: the score file, wave data copies, the flight patterns and
    /// the burning out and streaming of points.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Every update sees the same 1/60 s elapsed time, so distances per frame are fixed, e.g.
        /// 500 units a second is 8.33 units a frame.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60), TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        [Fact]
        public void HighScoreData_KeepsTheTenBestFirst_AndReadsBackAShorterList()
        {
            GameDriver.NewGame();
            // Twelve saves of 10 to 120, so only 10 and 20 fall off a ten-entry list.
            for (int score = 10; score <= 120; score += 10)
            {
                HighScoreData.Save("A longer name", score);
            }
            Assert.Equal(new[] { 120, 110, 100, 90, 80, 70, 60, 50, 40, 30 }, Array.ConvertAll(HighScoreData.OpenScores(), entry => entry.Score));

            // A null name still saves, and 55 sorts between 60 and 50, pushing 30 out.
            HighScoreData.Save(null, 55);

            Assert.Equal(new[] { 120, 110, 100, 90, 80, 70, 60, 55, 50, 40 }, Array.ConvertAll(HighScoreData.OpenScores(), entry => entry.Score));
            Assert.Equal(120, HighScoreData.GetHighScore());
        }

        [Fact]
        public void WaveDataDuplicate_IsADeepCopyNamedCopyOf()
        {
            WaveData original = WaveData.CreateDefault();

            WaveData copy = original.Duplicate();
            // Changing the copy must leave the original's string target unchanged, which proves
            // the groups and ships were copied, not shared.
            copy.Groups[6].Ships[7].Target = "0,0,0";

            Assert.Equal("Copy of Wave 1", copy.Name);
            Assert.Equal(new Vector3(450, 0, -900).ConvertVectorToString(), original.Groups[6].Ships[7].Target);
            Assert.Equal(original.Groups[2].StartDelay, copy.Groups[2].StartDelay);
            List<string> chain = new List<string>();
            // Walks the NextPattern chain until it ends in null.
            for (Pattern pattern = copy.Groups[0].Pattern; pattern != null; pattern = pattern.NextPattern)
            {
                chain.Add(pattern.GetType().Name);
            }
            Assert.Equal(new List<string> { "FlyInCircle", "ContinueForward", "FlyInCircle", "MoveToFormation", "Hover" }, chain);
            FlyInCircle circle = (FlyInCircle)copy.Groups[0].Pattern;
            Assert.NotSame(original.Groups[0].Pattern, circle);
            Assert.Equal(new[] { 300, -1, MathHelper.PiOver4 }, new[] { circle.Radius, circle.Direction, circle.Angle });
        }

        [Fact]
        public void FlyInCircle_TurnsTheHeadingByItsAngleAtSpeedOverRadius_ThenMovesOn()
        {
            EnemyShip ship = new BeeShip(new SpaceShooterGame());
            // Starts heading along +Z; a +1 quarter turn must end heading along +X.
            ship.Velocity = new Vector3(0, 0, ship.Speed);
            FlyInCircle circle = new FlyInCircle(300, +1, MathHelper.PiOver2);
            // Without a next pattern the circle would have nothing to hand off to, and the loop
            // below would not end.
            circle.NextPattern = new Pattern();
            ship.Pattern = circle;

            int frames = 0;
            while (ship.Pattern == circle)
            {
                ship.Pattern.Update(Frame);
                frames++;
            }

            // A quarter turn at 1000 / 300 radians a second takes 0.47 seconds.
            Assert.Equal(29, frames);
            Assert.Equal(ship.Speed, ship.Velocity.X, 0.01);
            Assert.Equal(0, ship.Velocity.Z, 0.01);
        }

        [Fact]
        public void Hover_HoldsTheShipOnItsSlot_ThenAttacksArmed_AndArmWeaponsArmsWithinTheFrame()
        {
            EnemyShip ship = new BeeShip(new SpaceShooterGame());
            ship.Target = new Vector3(10, 0, -900);
            ship.Velocity = new Vector3(0, 0, ship.Speed);
            Hover hover = new Hover();
            ship.Pattern = hover;
            // Two seconds of frames to settle on the slot at (10, 0, -900).
            for (int i = 0; i < 120; i++)
            {
                ship.Pattern.Update(Frame);
            }
            Assert.Same(hover, ship.Pattern);
            Assert.Equal(ship.Target, ship.Position);
            Assert.Equal(Vector3.Zero, ship.Velocity);
            Assert.False(ship.IsArmed);

            // Up to eight more seconds, stopping as soon as Hover hands off.
            for (int i = 0; i < 8 * 60 && ship.Pattern == hover; i++)
            {
                ship.Pattern.Update(Frame);
            }
            Assert.IsType<Attack>(ship.Pattern);
            Assert.True(ship.IsArmed && ship.Velocity.Z > 0);

            ship.IsArmed = false;
            ship.Pattern = new ArmWeapons();
            // The target lies straight behind the ship on Z, so the next move must head along -Z.
            ship.Pattern.NextPattern = new MoveToTarget(new Vector3(10, 0, -1900));
            // One update must both arm the ship and pass control on, so the velocity is already
            // MoveToTarget's.
            ship.Pattern.Update(Frame);
            Assert.True(ship.IsArmed);
            Assert.IsType<MoveToTarget>(ship.Pattern);
            Assert.Equal(new Vector3(0, 0, -ship.Speed), ship.Velocity);
        }

        [Fact]
        public void Explosion_BurnsOutWithinASecond()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            // The game is run first so that its GraphicsDevice exists for Initialize.
            GameDriver.Run(game, frame => null);
            Explosion explosion = new Explosion();
            explosion.Initialize(game.GraphicsDevice);

            explosion.Start(Vector3.Zero, new Vector3(0, 0, 1000));
            List<bool> alive = new List<bool>();
            // Samples at frame 30, half a second, and at frame 61, just past one second.
            for (int i = 1; i <= 61; i++)
            {
                explosion.Update(Frame);
                if (i == 30 || i == 61)
                    alive.Add(explosion.IsAlive);
            }
            // Drawing after burn-out must not throw.
            explosion.Draw(GameDriver.Field<GraphicsDeviceManager>(game, "_graphics"), game.Camera);

            Assert.Equal(new List<bool> { true, false }, alive);
        }

        [Fact]
        public void Starfield_StreamsTowardTheCamera_AndStarsThatLeaveTheViewComeBack()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            VertexPositionColor[] before = null;
            int streamed = 0;
            float nearest = float.MinValue;

            GameDriver.Run(game, frame =>
            {
                VertexPositionColor[] stars = GameDriver.Field<VertexPositionColor[]>(GameDriver.Field<Starfield>(game, "_starfield"), "_stars");
                for (int i = 0; before != null && i < stars.Length; i++)
                {
                    // A star counts as streamed when its Z grew by exactly 500/60 with X
                    // unchanged; a star that wrapped back fails this test.
                    if (Math.Abs(stars[i].Position.Z - before[i].Position.Z - 500f / 60) < 0.01f && stars[i].Position.X == before[i].Position.X)
                        streamed++;
                    nearest = Math.Max(nearest, stars[i].Position.Z);
                }
                // Cloned so that the next frame compares against a snapshot, not the same array.
                before = stars == null ? null : (VertexPositionColor[])stars.Clone();
                return frame < 1200 ? "" : null;
            });

            // More than 99,000 streamed steps means over 90 stars a frame across 1,100 frames.
            Assert.True(streamed > 1100 * 90, streamed.ToString());
            // No star ever reached the camera's Z, so stars are sent back before passing it.
            Assert.True(nearest < game.Camera.Position.Z, nearest.ToString());
        }
    }
}
