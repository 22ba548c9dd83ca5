/*
 * Each test starts a fresh game with the high-score file deleted, and some load hand-built waves
 * through GameDriver. The game then runs through GameDriver.Run, whose script is called once a
 * frame with the frame number, counted from 1. The script reads the game's state and keeps what it
 * needs in captured locals, returns that frame's keys, and returns null to end the run. The
 * assertions check those locals, the game's final state, and the written output, where screens
 * appear as "frame: text" and sounds as "cue: Name". Seconds become frames by multiplying by 60,
 * and most tests count time from the first frame seen in Playing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using MitaNex.SpaceShooter.Enemies;
using MitaNex.SpaceShooter.WaveMetaData;
using MitaNex.XnaEngine;
using Xunit;

namespace MitaNex.SpaceShooter.Tests
{
    /// <summary>
    /// The game played through on scripted keys. Space on the second frame leaves the
    /// instructions; each script notes the first frame that it sees play in.
    /// </summary>
    public class PlayTests
    {
        [Fact]
        public void Start_ShowsTheInstructions_EscPauses_AndASecondEscExits()
        {
            GameDriver.NewGame();
            // Frame 1 shows the instructions, frame 2's Escape pauses, frame 3 is empty, and frame
            // 4's Escape exits, leaving the Space line unread.
            StringReader keys = new StringReader("\nEscape\n\nEscape\nSpace\n");

            // Starts through the program's entry point with no arguments, as a launch would,
            // rather than through game.Run.
            string[] screen = GameDriver.Run(keys, () => typeof(SpaceShooterGame).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }))
                .Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

            Assert.StartsWith("1: Use arrow keys to move left and right.", screen[0]);
            Assert.StartsWith("2: Paused. Press Esc to exit.", screen[1]);
            // Frames 3 and 4 add no line to the output.
            Assert.Equal(2, screen.Length);
            // The fifth line is still there, which shows that the game stopped reading input after
            // frame 4.
            Assert.Equal("Space", keys.ReadLine());
        }

        [Fact]
        public void BeginPlay_ShowsTheWave_ThenItsShipsLeaveByTheirDelaysIntoFormation()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            List<double> delays = new List<double>();
            // A ship's launch time in seconds is its group's start delay plus its index in the
            // group times the interval. For example, a delay of 2 and an interval of 0.5 put the
            // third ship at 3 s.
            foreach (ShipGroup group in WaveData.CreateDefault().Groups)
            {
                for (int i = 0; i < group.Ships.Count; i++)
                {
                    delays.Add(group.StartDelay + i * group.Interval);
                }
            }
            int playing = 0;
            int[] launched = new int[delays.Count];
            bool[] inFormation = new bool[delays.Count];

            string screen = GameDriver.Run(game, frame =>
            {
                if (playing == 0 && game.State == GameState.Playing)
                    playing = frame;
                for (int i = 0; playing > 0 && i < delays.Count; i++)
                {
                    // Wave.Ships is indexed in the same order the delays were listed, group by
                    // group, so the test relies on the wave's ship list following that order.
                    EnemyShip ship = game.Wave.Ships[i];
                    if (ship.IsStarted && launched[i] == 0)
                        launched[i] = frame;
                    // Latched with |=, so a single frame exactly on the slot is enough.
                    inFormation[i] |= ship.IsAlive && ship.Position == ship.Target;
                }
                // Gives the wave 25 seconds of play, 1500 frames, before ending the run.
                if (playing > 0 && frame > playing + 25 * 60)
                    return null;
                return frame == 2 ? "Space" : "";
            });

            int theme = screen.IndexOf("cue: GalagaTheme");
            int name = screen.IndexOf(": Wave 1");
            int ready = screen.IndexOf(": Get Ready!");
            // The theme cue must come first, then the wave name, then Get Ready! and then GO!,
            // each found at its first appearance.
            Assert.True(theme >= 0 && theme < name && name < ready && ready < screen.IndexOf(": GO!"), screen);
            for (int i = 0; i < delays.Count; i++)
            {
                // A delay times 60 is the expected frame count after play began. For example, 3 s
                // means frame playing + 180, and the launch must fall within 1.5 frames of it.
                Assert.InRange(launched[i] - playing - delays[i] * 60, -1.5, 1.5);
                Assert.True(inFormation[i], "ship " + i + " never reached its formation slot");
            }
        }

        [Fact]
        public void Fly_LeftAndRightMoveTheShip_KeptWithinItsBounds()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            int playing = 0;
            float right = 0;

            GameDriver.Run(game, frame =>
            {
                if (playing == 0 && game.State == GameState.Playing)
                    playing = frame;
                if (playing == 0)
                    return frame == 2 ? "Space" : "";
                // The position after the run of Right presses is kept here; Left follows for the
                // next 150 frames.
                if (frame == playing + 90)
                    right = GameDriver.Ship(game, 1).Position.X;
                return frame < playing + 90 ? "Right" : frame < playing + 240 ? "Left" : null;
            });

            // The allowance is one frame's move at 500 units a second and 60 frames a second,
            // about 8.33, plus 0.01 for float error.
            float step = 500f / 60 + 0.01f;
            Assert.InRange(right, SpaceShooterGame.MaxX - 0.01f, SpaceShooterGame.MaxX + step);
            Assert.InRange(GameDriver.Ship(game, 1).Position.X, SpaceShooterGame.MinX - step, SpaceShooterGame.MinX + 0.01f);
        }

        [Fact]
        public void FireAndScore_OneMissileAPress_AHitScoresAndBursts_FreeShipsAt10000And50000()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            WaveData data = new WaveData();
            // Two unarmed bees that hover at least ten seconds (five hovers of two seconds), so
            // nothing fires back while the player hunts them.
            GameDriver.AddGroup(data, "BeeShip", new Vector3(-100, 0, -1000), false, 5);
            GameDriver.AddGroup(data, "BeeShip", new Vector3(100, 0, -1000), false, 5);
            GameDriver.LoadWaves(game, data);
            int playing = 0, hit = 0, missilesAfterHeldSpace = 0, livesAfterHit = 0, particlesAfterHit = 0, particlesLater = -1;
            List<ExplosionParticle> particles = null;

            string screen = GameDriver.Run(game, frame =>
            {
                if (playing == 0 && game.State == GameState.Playing)
                {
                    playing = frame;
                    // The explosion system's private particle list, read later as it changes.
                    particles = GameDriver.Field<List<ExplosionParticle>>(game.ExplosionSystem, "_particles");
                }
                if (playing == 0)
                    return frame == 2 ? "Space" : "";
                // Space is held for ten frames in a row. Finding only one live missile afterwards
                // shows that a held key fires once.
                if (frame < playing + 10)
                    return "Space";
                if (frame == playing + 10)
                {
                    missilesAfterHeldSpace = GameDriver.Ship(game, 1).Missiles.FindAll(missile => missile.IsAlive).Count;
                    // This is ten short of 10000, so the first kill crosses it, and lives are
                    // asserted to go from the starting 3 to 4.
                    game.Score = 9990;
                }
                if (game.Wave.Ships[0].IsAlive)
                    return GameDriver.Hunt(game, game.Wave.Ships[0], frame);
                // The first frame with the first bee gone counts as the hit, and the particle
                // count at that moment is the burst, asserted to be 100.
                if (hit == 0)
                {
                    hit = frame;
                    livesAfterHit = game.Player.Lives;
                    particlesAfterHit = particles.Count;
                }
                // Seventy quiet frames, after which the burst is asserted to have died down to 0
                // particles.
                if (frame < hit + 70)
                    return "";
                if (particlesLater < 0)
                {
                    particlesLater = particles.Count;
                    // The same step for 50000: the second kill crosses it, and lives are asserted
                    // to reach 5.
                    game.Score = 49990;
                }
                return game.Wave.Ships[1].IsAlive ? GameDriver.Hunt(game, game.Wave.Ships[1], frame) : null;
            });

            Assert.Equal(1, missilesAfterHeldSpace);
            Assert.Equal(4, livesAfterHit);
            Assert.Equal(100, particlesAfterHit);
            Assert.Equal(0, particlesLater);
            Assert.True(game.Score > 50000);
            Assert.Equal(5, game.Player.Lives);
            Assert.Contains("cue: Explosion", screen);
            Assert.Contains("cue: GalagaFreeShip", screen);
        }

        [Fact]
        public void EnemiesAttack_ACollisionOrAHitCostsALife_TheShipExplodesAndRespawns()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            WaveData data = new WaveData();
            // The first ship's slot is the player's own place; the second fires from above it.
            GameDriver.AddGroup(data, "BeeShip", Vector3.Zero, false, 1);
            // Armed and hovering at least forty seconds, so it can still fire after the bee is
            // gone.
            GameDriver.AddGroup(data, "ButterflyShip", new Vector3(0, 0, -1000), true, 20);
            GameDriver.LoadWaves(game, data);
            List<string> seen = new List<string>();

            string screen = GameDriver.Run(game, frame =>
            {
                // The player's state and lives, then whether each of the three ships is alive.
                string now = game.Player.State + " " + game.Player.Lives + " " + GameDriver.Ship(game, 1).IsAlive
                    + " " + game.Wave.Ships[0].IsAlive + " " + game.Wave.Ships[1].IsAlive;
                // Only changes are recorded, so the list gives the distinct states in order.
                if (seen.Count == 0 || seen[seen.Count - 1] != now)
                    seen.Add(now);
                // The run ends when the second life is lost and lives reach 1.
                return game.Player.Lives == 1 ? null : frame == 2 ? "Space" : "";
            });

            // The bee flies into the player: both die and lives go from 3 to 2. After the respawn
            // the butterfly, which stays alive throughout, takes the next life.
            Assert.Equal(new List<string>
            {
                "None 3 True False False", "Playing 3 True False False", "Playing 3 True True True",
                "Exploding 2 False False True", "Respawning 2 False False True", "Playing 2 True False True",
                "Exploding 1 False False True",
            }, seen);
            Assert.Contains("cue: GalagaExplode", screen);
        }

        [Fact]
        public void CaptureAndRescue_TheBeamTakesTheShip_ShootingThatMotherShipTwiceGivesTwoShips()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            WaveData data = new WaveData();
            GameDriver.AddGroup(data, "MotherShip", new Vector3(0, 0, -1000), true, 10);
            GameDriver.LoadWaves(game, data);
            bool beingCaptured = false, hitAndAlive = false;

            string screen = GameDriver.Run(game, frame =>
            {
                MotherShip mother = (MotherShip)game.Wave.Ships[0];
                // Latched, so any single frame in the capture state is enough.
                beingCaptured |= game.Player.State == PlayerState.BeingCaptured;
                // True on a frame where the mother ship has been hit but still flies, which shows
                // that one shot does not destroy it.
                hitAndAlive |= mother.IsHit && mother.IsAlive;
                if (game.Player.IsDoubledUp)
                    return null;
                // While the taken ship is held and a new ship is in play, the script hunts the
                // mother ship; the run ends as soon as the player is doubled up.
                if (mother.IsShipCaptured && game.Player.State == PlayerState.Playing)
                    return GameDriver.Hunt(game, mother, frame);
                return frame == 2 ? "Space" : "";
            });

            Assert.True(beingCaptured);
            Assert.True(hitAndAlive);
            Assert.False(game.Wave.Ships[0].IsAlive);
            // The rescued pair sits 30 units to either side of the centre.
            Assert.Equal(new Vector3(-30, 0, 0), GameDriver.Ship(game, 1).Position);
            Assert.Equal(new Vector3(30, 0, 0), GameDriver.Ship(game, 2).Position);
            Assert.True(GameDriver.Ship(game, 1).IsAlive && GameDriver.Ship(game, 2).IsAlive);
            Assert.True(screen.IndexOf("cue: GalagaCapture") < screen.IndexOf("cue: GalagaRetrieveShip"), screen);
        }

        [Fact]
        public void WavesAdvance_CustomWavesInOrder_TheLevelRisesExceptAfterAChallengeStage_AndWraps()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            WaveData first = new WaveData();
            first.Name = "Alpha";
            first.SoundCue = "AlphaCue";
            GameDriver.AddGroup(first, "MotherShip", new Vector3(0, 0, -1000), false, 4);
            WaveData challenge = new WaveData();
            challenge.Name = "Bravo";
            challenge.IsChallengeStage = true;
            GameDriver.AddGroup(challenge, "BeeShip", new Vector3(0, 0, -1000), false, 4);
            GameDriver.LoadWaves(game, first, challenge);
            List<string> played = new List<string>();

            string screen = GameDriver.Run(game, frame =>
            {
                // Notes each wave once, with the level at that moment, when BetweenWaves comes
                // with a name unlike the last one noted.
                if (game.State == GameState.BetweenWaves && (played.Count == 0 || !played[played.Count - 1].StartsWith(game.Wave.Name)))
                    played.Add(game.Wave.Name + " " + game.Level);
                // Stops once the third wave, which is Alpha again, has its ship flying.
                if (played.Count == 3 && game.Wave.Ships[0].IsAlive)
                    return null;
                // During play the script hunts the wave's only ship, so each wave ends when that
                // ship is shot.
                return game.State == GameState.Playing ? GameDriver.Hunt(game, game.Wave.Ships[0], frame) : frame == 2 ? "Space" : "";
            });

            // Alpha is at level 1, the challenge stage Bravo leaves it at 1, and Alpha after the
            // wrap is at level 2.
            Assert.Equal(new List<string> { "Alpha 1", "Bravo 1", "Alpha 2" }, played);
            // The mother ship shot down in the first round flies again undamaged.
            Assert.False(((MotherShip)game.Wave.Ships[0]).IsHit);
            // Splitting on the cue gives one more piece than there are cues, so the two Alpha
            // plays give three pieces.
            Assert.Equal(2, screen.Split("cue: AlphaCue").Length - 1);
            LevelDisplay levelDisplay = GameDriver.Field<LevelDisplay>(game, "_levelDisplay");
            // Read by reflection from private fields of the game and its level display.
            Assert.Equal(2, GameDriver.Field<List<ModelObject>>(levelDisplay, "_levelShields").Count);
        }

        [Fact]
        public void Pause_FromTheInstructions_SpaceContinuesThere()
        {
            SpaceShooterGame game = GameDriver.NewGame();

            string screen = GameDriver.Run(game, frame =>
            {
                // Ends as soon as the default wave's first ship starts, which shows that play has
                // begun.
                if (game.Wave.Ships[0].IsStarted)
                    return null;
                // Escape on frame 2 pauses over the instructions. Space on frame 4 leaves the
                // pause, and the wave name shows on that same frame.
                return frame == 2 ? "Escape" : frame == 4 ? "Space" : "";
            });

            Assert.Contains("2: Paused.", screen);
            Assert.Contains("4: Wave 1", screen);
            Assert.Equal(GameState.Playing, game.State);
        }

        [Fact]
        public void Pause_FromPlay_FreezesThePlay_AndSpaceContinuesIt()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            int playing = 0;
            Vector3 paused = Vector3.Zero;
            List<bool> frozen = new List<bool>();

            GameDriver.Run(game, frame =>
            {
                if (playing == 0 && game.State == GameState.Playing)
                    playing = frame;
                int time = frame - playing;
                if (playing == 0)
                    return frame == 2 ? "Space" : "";
                // Taken at time 11, the first look after the Escape sent at time 10.
                if (time == 11)
                    paused = game.Wave.Ships[0].Position;
                // At time 40 the state is read before that frame's Space takes effect, so the game
                // is still paused and the ship unmoved. By time 50 the game is no longer both
                // paused and unmoved.
                if (time == 40 || time == 50)
                    frozen.Add(game.State == GameState.Paused && game.Wave.Ships[0].Position == paused);
                return time == 10 ? "Escape" : time == 40 ? "Space" : time < 50 ? "" : null;
            });

            Assert.Equal(new List<bool> { true, false }, frozen);
            Assert.Equal(GameState.Playing, game.State);
        }

        [Fact]
        public void GameOver_TheLastLifeLostShowsGameOver_SavesTheNewBestOnce_EnterRestarts()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            // Two older entries, so the new best has to go above them in the saved list.
            HighScoreData.Save("Old", 5);
            HighScoreData.Save("Older", 3);
            WaveData data = new WaveData();
            // An unarmed bee off to the right to shoot for points, and an armed bee in the centre
            // that hovers and fires for at least a minute.
            GameDriver.AddGroup(data, "BeeShip", new Vector3(200, 0, -1000), false, 8);
            GameDriver.AddGroup(data, "BeeShip", new Vector3(0, 0, -1000), true, 30);
            GameDriver.LoadWaves(game, data);
            int over = 0, score = 0;

            string screen = GameDriver.Run(game, frame =>
            {
                if (over == 0 && game.State == GameState.GameOver)
                {
                    over = frame;
                    score = game.Score;
                }
                // Enter comes 60 frames after Game Over first shows, and the run ends two frames
                // later. The score is taken on that first Game Over frame.
                if (over > 0)
                    return frame == over + 60 ? "Enter" : frame < over + 62 ? "" : null;
                if (game.State == GameState.Playing && game.Wave.Ships[0].IsAlive)
                    return GameDriver.Hunt(game, game.Wave.Ships[0], frame);
                // With the first bee gone, the ship moves back to x 10 or less, under the armed
                // bee, and waits there to be shot.
                if (GameDriver.Ship(game, 1).Position.X > 10)
                    return "Left";
                return frame == 2 ? "Space" : "";
            });

            Assert.Contains(": Game Over. Press Enter to start over.", screen);
            HighScoreData[] scores = HighScoreData.OpenScores();
            // Three entries with the new score first, which shows that the score was saved once
            // and not on every Game Over frame.
            Assert.Equal(new[] { score, 5, 3 }, Array.ConvertAll(scores, entry => entry.Score));
            Assert.Equal(score, game.HighScore);
            // After Enter the new game is back in BetweenWaves with 3 lives and no score.
            Assert.Equal(GameState.BetweenWaves, game.State);
            Assert.Equal(3, game.Player.Lives);
            Assert.Equal(0, game.Score);
        }

        [Fact]
        public void GameOver_TheBeamTakesTheLastShip_ThePlayerStaysStopped_EnterRestarts()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            WaveData data = new WaveData();
            GameDriver.AddGroup(data, "MotherShip", new Vector3(0, 0, -1000), true, 10);
            GameDriver.LoadWaves(game, data);
            int over = 0;
            List<string> afterOver = new List<string>();

            string screen = GameDriver.Run(game, frame =>
            {
                // Sets lives to 1 on the first frame of play, so the beam takes the last ship.
                if (game.State == GameState.Playing && game.Player.Lives == 3)
                    game.Player.Lives = 1;
                if (over == 0 && game.State == GameState.GameOver)
                    over = frame;
                if (over == 0)
                    return frame == 2 ? "Space" : "";
                if (frame <= over + 120)
                {
                    // For 120 frames after Game Over, with Space on every other frame, the
                    // player's state, score and lives are noted. Every entry must be None 0 1.
                    afterOver.Add(game.Player.State + " " + game.Score + " " + game.Player.Lives);
                    return frame % 2 == 0 ? "Space" : "";
                }
                return frame == over + 121 ? "Enter" : null;
            });

            Assert.Contains(": Game Over. Press Enter to start over.", screen);
            // NewGame deleted the file, so the only entry is this game's score of 0.
            Assert.Equal(new[] { 0 }, Array.ConvertAll(HighScoreData.OpenScores(), entry => entry.Score));
            Assert.Equal(new[] { "None 0 1" }, afterOver.Distinct());
            Assert.Equal(GameState.BetweenWaves, game.State);
            Assert.Equal(3, game.Player.Lives);
        }

        [Fact]
        public void HighScores_TheBestShowsFromTheStart()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            HighScoreData.Save(null, 900);

            // Escape on frame 2, and the run ends after frame 2.
            string screen = GameDriver.Run(game, frame => frame == 2 ? "Escape" : frame < 3 ? "" : null);

            // The paused line carries the current score 0 and the saved best 900 after its text.
            Assert.Contains("2: Paused. Press Esc to exit.  Press Space to continue. | 0 | 900", screen);
        }

        [Fact]
        public void Camera_UpAndDownMoveIt_Between500And1000()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            List<float> heights = new List<float>();

            GameDriver.Run(game, frame =>
            {
                heights.Add(game.Camera.Position.Y);
                // Sixty frames of Down, then sixty of Up, all on the instructions screen with no
                // Space pressed.
                return frame <= 60 ? "Down" : frame <= 120 ? "Up" : null;
            });

            // heights[i] is read at frame i + 1, so heights[60] follows all sixty Down frames and
            // heights[120] follows all sixty Up frames.
            Assert.Equal(500, heights[60]);
            Assert.Equal(1000, heights[120]);
            Assert.InRange(heights.Min(), 500, 1000);
            Assert.InRange(heights.Max(), 500, 1000);
        }

        [Fact]
        public void FullScreen_F11Toggles_OnceAPressEvenWhenHeld()
        {
            SpaceShooterGame game = GameDriver.NewGame();
            List<bool> fullScreen = new List<bool>();

            GameDriver.Run(game, frame =>
            {
                // Read at frames 4 and 6, after the keys of frames 2 and 3 and then of frame 5
                // have taken effect.
                if (frame == 4 || frame == 6)
                    fullScreen.Add(GameDriver.Field<GraphicsDeviceManager>(game, "_graphics").IsFullScreen);
                // F11 held over frames 2 and 3 toggles once, to full screen. Released on frame 4
                // and pressed again on frame 5, it toggles back.
                return frame == 2 || frame == 3 || frame == 5 ? "F11" : frame < 7 ? "" : null;
            });

            Assert.Equal(new List<bool> { true, false }, fullScreen);
        }
    }
}
