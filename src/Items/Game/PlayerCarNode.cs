/*
 * Gives the player's car its effects. The constructor builds exhaust, boost and crash particle
 * emitters, a headlight and looping engine and turbo sounds, and it subscribes to the car's turbo
 * event and the stage's crash event. Each DoUpdate sets emitter rates and eased sound levels from
 * the boost level. While the stage is not crashed, it shakes the body, beeps and switches shaders
 * as bonuses run out, and follows the car's world matrix. After a crash it flies the car along the
 * path seeded by OnCarCrash and lowers the music. Dispose removes both event handlers.
 */
using System;
using MotorHeat.Logic.Entities;
using Microsoft.Xna.Framework;
using MotorHeat.Config;
using Barrage.Elements;
using static Barrage.Global.Timer;
using static MotorHeat.Logic.CarColors;
using Microsoft.Xna.Framework.Content;
using Barrage.Global;
using MotorHeat.Logic.Stage;
using Barrage.Shaders;

namespace MotorHeat.Items.Game
{
    class PlayerCarNode : CarNode
    {
        Barrage.Items.ParticleEmitter emitter,boostEmitter,boostEmitter2,crashEmitter,crashEmitter2,crashEmitter3;
        MotorHeat.Logic.Entities.PlayerCar playerCar;
        Barrage.Audios.GroupedAudio crashAudio;
        Barrage.Audios.SimpleAudio turboAudio, turboEnableAudio, engineAudio;
        Barrage.Audios.PooledAudio bonusFinishingAudio;
        Barrage.Audio currentCrashAudio;
        Barrage.Elements.Light headLight;

        /// <summary>
        /// Crash flight state, seeded once in OnCarCrash and integrated every DoUpdate while the
        /// stage is crashed.
        /// </summary>
        Vector3 crashPosition, crashSpeed, crashRotationSpeed;
        Quaternion crashRotation;
        long crashTime;
        float crashTimeScale, crashFinalTimeScale;

        public Light HeadLight { get { return headLight; } }
        /// <summary>
        /// Write-only: warm white turns the headlight on and black turns it off.
        /// </summary>
        public bool ShowFlares { set { headLight.Diffuse = value ? new Microsoft.Xna.Framework.Graphics.Color(255, 255, 200) : Microsoft.Xna.Framework.Graphics.Color.Black; } }

        /// <summary>
        /// Wheel spin angle. After a crash it follows the clock, t × 50 × 250 / 0.36 radians (about
        /// 34,700 per second). Otherwise it follows distance travelled, RoadPosition.Y × 250 / 0.36
        /// × 0.1, so Y = 1 gives about 69.4 radians.
        /// </summary>
        protected override Quaternion wheelRotation(int wheelIndex)
        {
            // playerCar is null after Dispose, so the base rotation is used then.
            if (playerCar == null) return base.wheelRotation(wheelIndex);
            float rotation;
            if (playerCar.Stage.StageState == StageState.Crashed) rotation = DefaultTimer.TotalTimeSeconds * 50 * 250 / 0.36f;
            else rotation = playerCar.RoadPosition.Y * 250 / 0.36f * 0.1f;
            // Odd-indexed wheels are yawed half a turn so they face the other side while spinning
            // by the same angle.
            if (wheelIndex % 2 == 1)
            {
                return Quaternion.CreateFromYawPitchRoll(MathHelper.Pi, rotation, 0);
            }
            return Quaternion.CreateFromYawPitchRoll(0, rotation, 0);
        }

        /// <summary>
        /// Quarter-second bucket of the last bonus warning beep, so DoUpdate beeps once per bucket
        /// rather than every frame; -1 means none yet.
        /// </summary>
        int lastBonusTime = -1;

        public PlayerCarNode(PlayerCar playerCar)
        {
            this.playerCar = playerCar;
            this.playerCar.Stage.OnCarCrash += new Logic.Stage.Stage.CrashHandler(OnCarCrash);
            this.playerCar.OnTurboActivated += new PlayerCar.CarHandler(OnTurboActivated);
            // Exhaust fire. Every emitter here starts with birthRate 0 and is driven later by
            // DoUpdate or by bursts of Emit calls.
            emitter = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Fire"],300);
            emitter.WorldTransform = false;
            emitter.Motion.Translation = new Vector3(0, 0.3548f, 2.6f);
            emitter.baseSpeed = new Vector3(0, 0.4f, 0.75f);
            emitter.randomSpeed = new Vector3(0.125f, 0, 0);
            emitter.birthRate = 0;
            emitter.baseColor = Vector3.One;
            emitter.randomColor = Vector3.Zero;
            emitter.colorVariation = new Vector3(-1, -1, -1);
            emitter.randomOrigin = new Vector3(0.12f,0.07f,0);
            emitter.randomSize = 100;
            emitter.baseSize = 200;
            emitter.lifespan = 1;
            addElement(emitter);
            // Spark burst, emitted only from OnTurboActivated.
            boostEmitter = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Crash"], 100);
            boostEmitter.WorldTransform = false;
            boostEmitter.Motion.Translation = new Vector3(0, 0.3548f, 2.6f);
            boostEmitter.baseSpeed = new Vector3(0, 0.5f, 2.0f);
            boostEmitter.randomSpeed = new Vector3(2, 1, 0);
            boostEmitter.birthRate = 0;
            boostEmitter.baseColor = new Vector3(1, 0.75f, 0.45f);
            boostEmitter.randomColor = Vector3.Zero;
            boostEmitter.colorVariation = Vector3.Zero;
            boostEmitter.randomOrigin = new Vector3(0.12f, 0.07f, 0);
            boostEmitter.randomSize = 0;
            boostEmitter.baseSize = 60;
            boostEmitter.lifespan = 0.6f;
            boostEmitter.linearSizeVariation = -100;
            addElement(boostEmitter);
            // Smoke streak behind the car, active in DoUpdate while the boost level is above 0.5.
            boostEmitter2 = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Smoke"], 100);
            boostEmitter2.WorldTransform = false;
            boostEmitter2.Motion.Translation = new Vector3(0, 0.7f, 0);
            boostEmitter2.baseSpeed = new Vector3(0, 0, 64.0f);
            boostEmitter2.randomSpeed = new Vector3(0, 0, 16.0f);
            boostEmitter2.birthRate = 0;
            boostEmitter2.baseColor = new Vector3(0.35f, 0.35f, 0.35f);
            boostEmitter2.randomColor = Vector3.Zero;
            boostEmitter2.colorVariation = Vector3.Zero;
            boostEmitter2.randomOrigin = new Vector3(0.92f, 0.7f, 0);
            boostEmitter2.randomSize = 150;
            boostEmitter2.baseSize = 300;
            boostEmitter2.lifespan = 0.5f;
            boostEmitter2.linearSizeVariation = -120;
            addElement(boostEmitter2);
            headLight = new Light();
            headLight.Motion.Translation = new Vector3(0, 1.15f, -7.5f);
            headLight.Diffuse = new Microsoft.Xna.Framework.Graphics.Color(255, 255, 200);
            addElement(headLight);

            // The three crash emitters use WorldTransform true, unlike the exhaust ones. The first
            // two get continuous rates during a crash, and the third gets 100-particle bursts at
            // the crash and at each bounce.
            crashEmitter = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Fire"], 300);
            crashEmitter.WorldTransform = true;
            crashEmitter.MovingEmitter = true;
            crashEmitter.Motion.Translation = new Vector3(0, 0.5f, 0);
            crashEmitter.baseSpeed = new Vector3(0, 1.0f, 0);
            crashEmitter.randomSpeed = new Vector3(1f, 1f, 1f);
            crashEmitter.birthRate = 0;
            crashEmitter.baseColor = Vector3.One;
            crashEmitter.randomColor = Vector3.Zero;
            crashEmitter.colorVariation = new Vector3(-1, -1, -1);
            crashEmitter.randomOrigin = new Vector3(1, 0.5f, 2);
            crashEmitter.randomSize = 250;
            crashEmitter.baseSize = 500;
            crashEmitter.lifespan = 1;
            addElement(crashEmitter);
            crashEmitter2 = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Smoke"], 600);
            crashEmitter2.WorldTransform = true;
            crashEmitter2.MovingEmitter = true;
            crashEmitter2.Motion.Translation = new Vector3(0, 0.5f, 0);
            crashEmitter2.baseSpeed = new Vector3(0, 0.5f, 0);
            crashEmitter2.randomSpeed = new Vector3(0.05f, 0.1f, 0.05f);
            crashEmitter2.birthRate = 0;
            crashEmitter2.baseColor = Vector3.One;
            crashEmitter2.randomColor = Vector3.Zero;
            crashEmitter2.colorVariation = new Vector3(-1, -1, -1);
            crashEmitter2.randomOrigin = new Vector3(1, 0.5f, 2.5f);
            crashEmitter2.randomSize = 350;
            crashEmitter2.baseSize = 1000;
            crashEmitter2.linearSizeVariation = 1000;
            crashEmitter2.lifespan = 4;
            addElement(crashEmitter2);
            crashEmitter3 = new Barrage.Items.ParticleEmitter(Barrage.Textures.TextureManager.Textures["Crash"], 300);
            crashEmitter3.WorldTransform = true;
            crashEmitter3.Motion.Translation = new Vector3(0, 0.5f, 0);
            crashEmitter3.baseSpeed = new Vector3(0, 2f, 0);
            crashEmitter3.randomSpeed = new Vector3(5, 5f, 5f);
            crashEmitter3.birthRate = 0;
            crashEmitter3.baseColor = Vector3.One;
            crashEmitter3.randomColor = Vector3.Zero;
            crashEmitter3.colorVariation = Vector3.Zero;
            crashEmitter3.randomOrigin = new Vector3(1, 0.5f, 2.5f);
            crashEmitter3.gravity = new Vector3(0, -5, 0);
            crashEmitter3.randomSize = 0;
            crashEmitter3.baseSize = 100;
            crashEmitter3.linearSizeVariation = -100;
            crashEmitter3.lifespan = 2;
            addElement(crashEmitter3);

            // Three crash clips are grouped. OnCarCrash reads CurrentAudio before starting it, so
            // that clip's speed can be eased afterwards.
            crashAudio = new Barrage.Audios.GroupedAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarCrash"));
            crashAudio.AddAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarCrash2"));
            crashAudio.AddAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarCrash3"));
            playerCarItem.addAudio(crashAudio);
            engineAudio = new Barrage.Audios.SimpleAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarEngine"));
            playerCarItem.addAudio(engineAudio);
            // The engine and turbo loops start silent and keep playing; DoUpdate only eases their
            // volume and speed.
            engineAudio.Loop = true;
            engineAudio.Volume = 0;
            engineAudio.Start();
            turboAudio = new Barrage.Audios.SimpleAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarTurboLoop"));
            playerCarItem.addAudio(turboAudio);
            turboAudio.Loop = true;
            turboAudio.Volume = 0;
            turboAudio.Start();
            bonusFinishingAudio = new Barrage.Audios.PooledAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/BonusFinishing"), 2);
            turboEnableAudio = new Barrage.Audios.SimpleAudio(Barrage.Global.Engine.ContentManager.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds/CarTurbo"));
            playerCarItem.addAudio(turboEnableAudio);


            // Writes the configured primary and secondary colors into material slots 0 and 1 and
            // copies diffuse to specular; DoUpdate repeats this whenever it switches back to the
            // Car shader.
            foreach (Barrage.Mesh mesh in playerCarItem.Meshes)
            {
                mesh.FirstMaterial.Vector4Parameters[0] = ColorConfig.Primary.ToVector4();
                mesh.FirstMaterial.Vector4Parameters[1] = ColorConfig.Secondary.ToVector4();
                mesh.FirstMaterial.Specular = mesh.FirstMaterial.Diffuse;
            }
        }

        /// <summary>
        /// A one-off burst of 50 sparks, independent of boostEmitter's birthRate, which stays 0.
        /// </summary>
        void OnTurboActivated()
        {
            turboEnableAudio.Start();
            for (int i = 0; i < 50; i++) boostEmitter.Emit();
        }

        /// <summary>
        /// Seeds the flight: the car's forward vector is turned by a random yaw of ±0.25 rad and
        /// scaled by 12, the vertical speed is replaced by 8–10 upward, and a random spin is added.
        /// </summary>
        void OnCarCrash(Stage s, Logic.Entities.Traffic t)
        {
            Matrix worldMatrix = playerCar.WorldMatrix;
            crashPosition = worldMatrix.Translation;
            crashRotation = Quaternion.CreateFromRotationMatrix(worldMatrix);
            crashTime = DefaultTimer.TotalTime;

            Vector3 frontVector = worldMatrix.Forward;
            worldMatrix = Matrix.CreateRotationY(GameMath.Random.NextFloat(-0.25f, 0.25f));
            crashSpeed = Vector3.Transform(frontVector, worldMatrix) * 12;
            crashSpeed.Y = GameMath.Random.NextFloat(8, 10);
            crashRotationSpeed = new Vector3(GameMath.Random.NextFloat(-2.5f, 2.5f), GameMath.Random.NextFloat(-3.5f, -1.25f), GameMath.Random.NextFloat(-2.5f, 2.5f));
            // Crash slow motion starts at 0.2–1 and eases toward 1.2 minus that start, so 0.3 ends
            // at 0.9 and 1.0 ends at 0.2.
            crashTimeScale = GameMath.Random.NextFloat(0.2f, 1);
            crashFinalTimeScale = 1 + 0.2f - crashTimeScale;
            currentCrashAudio = crashAudio.CurrentAudio;
            crashAudio.Speed = crashTimeScale;
            crashAudio.Start();
            for (int i = 0; i < 100; i++) crashEmitter3.Emit();
        }

        protected override void DoUpdate()
        {
            // Exhaust fire runs at 15 above boost 0.25 and the smoke streak at 100 above 0.5; both
            // are off outside playable states.
            emitter.birthRate = (playerCar.Stage.IsInPlayableState && playerCar.BoostLevel > 0.25f) ? 15 : 0;
            boostEmitter2.birthRate = (playerCar.Stage.IsInPlayableState && playerCar.BoostLevel > 0.5f) ? 100 : 0;
            float turboLoudness, engineSpeed,engineLoudness;
            if (playerCar.Stage.IsInPlayableState || playerCar.Stage.StageState == StageState.Starting)
            {
                // At boost 1 the engine targets speed 1.3 and volume 0.8; at boost 0, speed 1 and
                // volume 0.3. Outside playable or starting states the targets drop to silence at
                // normal speed.
                engineSpeed = 1.0f + playerCar.BoostLevel * 0.30f;
                engineLoudness = 0.300f + playerCar.BoostLevel * 0.50f;
                turboLoudness = playerCar.BoostLevel;
            }
            else
            {
                turboLoudness = 0f;
                engineSpeed = 1f;
                engineLoudness = 0;
            }

            // Damping eases each value toward its target instead of jumping, so boost changes fade
            // in and out.
            turboAudio.Volume = GameMath.Damping(turboAudio.Volume, turboLoudness, 0.7f);
            engineAudio.Speed = GameMath.Damping(engineAudio.Speed, engineSpeed, 0.9f);
            engineAudio.Volume = GameMath.Damping(engineAudio.Volume, engineLoudness, 0.8f);

            if (playerCar.Stage.StageState != StageState.Crashed)
            {
                // Crash effects left from an earlier crash are stopped and cleared once the stage
                // is no longer in the crashed state.
                crashEmitter.birthRate = 0;
                crashEmitter2.birthRate = 0;
                crashEmitter.Clear();
                crashEmitter2.Clear();
                crashEmitter3.Clear();
                if (playerCar.Stage.IsInPlayableState || playerCar.Stage.StageState == StageState.Starting)
                {
                    // Random vertical jitter of the body, whose size grows from 0.0125 at boost 0
                    // to 0.0375 at boost 1, e.g. 0.025 at boost 0.5.
                    float shakeAmplitude = GameMath.Interpolate(0.0125f, 0.0375f, playerCar.BoostLevel);
                    playerCarItem.Motion.Translation = new Vector3(0, (GameMath.Random.NextFloat() - 0.3f) * shakeAmplitude, 0);
                }

                // Warning beeps in the last 2000 of a bonus: the time left divided by 250 gives
                // buckets 7 down to 0, and a beep plays each time the bucket changes.
                // Invincibility is checked before the multiplier, so only its beeps play while
                // both are active.
                if (playerCar.IsInvincible && playerCar.InvincibleTimeLeft < 2000)
                {
                    int time = (int)(playerCar.InvincibleTimeLeft / 250);
                    if (lastBonusTime != time)
                    {
                        bonusFinishingAudio.Start();
                        lastBonusTime = time;
                    }
                }
                else if (playerCar.IsExtraMultiplier && playerCar.ExtraMultiplierTimeLeft < 2000)
                {
                    int time = (int)(playerCar.ExtraMultiplierTimeLeft / 250);
                    if (lastBonusTime != time)
                    {
                        bonusFinishingAudio.Start();
                        lastBonusTime = time;
                    }
                } 

                // With 2000 or more left the bonus shader stays on. Below that it is chosen only
                // when time left / 100 % 2 is zero, so the car switches between it and the normal
                // shader. Invincibility wins over the multiplier.
                if (playerCar.Stage.IsInPlayableState && playerCar.IsInvincible && (playerCar.InvincibleTimeLeft >= 2000 || playerCar.InvincibleTimeLeft / 100 % 2 == 0))
                {
                    foreach (Barrage.Mesh mesh in playerCarItem.Meshes)
                    {
                        mesh.Shader = ShaderManager.Shaders["Car_Invulnerable"];
                    }
                }
                else if (playerCar.Stage.IsInPlayableState && playerCar.IsExtraMultiplier && (playerCar.ExtraMultiplierTimeLeft >= 2000 || playerCar.ExtraMultiplierTimeLeft / 100 % 2 == 0))
                {
                    foreach (Barrage.Mesh mesh in playerCarItem.Meshes)
                    {
                        mesh.Shader = ShaderManager.Shaders["Car_Gold"];
                    }
                }
                else
                {
                    // Restores the normal shader and reapplies the colors written in the
                    // constructor.
                    foreach (Barrage.Mesh mesh in playerCarItem.Meshes)
                    {
                        mesh.Shader = ShaderManager.Shaders["Car"];
                        mesh.FirstMaterial.Vector4Parameters[0] = ColorConfig.Primary.ToVector4();
                        mesh.FirstMaterial.Vector4Parameters[1] = ColorConfig.Secondary.ToVector4();
                        mesh.FirstMaterial.Specular = mesh.FirstMaterial.Diffuse;
                    }
                }

                shadowItem.Visible = true;
                // Outside a crash the node follows the car's world matrix; in a crash it uses
                // crashPosition and crashRotation instead.
                motion.Matrix = playerCar.WorldMatrix;
            }
            else
            {
                // The time scale is eased with the frame interval and also sets the crash clip's
                // playback speed, so sound and motion slow together.
                crashTimeScale = GameMath.Damping(crashTimeScale, crashFinalTimeScale, 0.3f, DefaultTimer.LastIntervalSeconds);
                currentCrashAudio.Speed = crashTimeScale;
                crashEmitter.birthRate = 15;
                crashEmitter2.birthRate = 50;

                // The shake offset is removed and the shadow hidden while the car tumbles.
                playerCarItem.Motion.Translation = Vector3.Zero;
                shadowItem.Visible = false;
                // Spin, gravity of 9.8 and movement are each scaled by the crash time scale and
                // the frame interval, so slow motion slows all three.
                Vector3 rotationSpeed = crashRotationSpeed * crashTimeScale * DefaultTimer.LastIntervalSeconds;
                crashRotation *= Quaternion.CreateFromYawPitchRoll(rotationSpeed.X, rotationSpeed.Y, rotationSpeed.Z);
                crashSpeed.Y -= 9.8f * crashTimeScale * DefaultTimer.LastIntervalSeconds;
                crashPosition += crashSpeed * crashTimeScale * DefaultTimer.LastIntervalSeconds;
                // Bounce at height 2.2, only while falling, so a car already moving up is not
                // reversed again. Vertical speed flips and keeps 80%, e.g. −10 becomes 8. The X
                // spin reverses, all spin grows by 1.75 per bounce, and a debris burst is emitted.
                if (crashPosition.Y < 2.2 && crashSpeed.Y < 0)
                {
                    crashSpeed.Y *= -0.8f;
                    crashPosition.Y = 2.2f;
                    crashRotationSpeed.X *= -1;
                    crashRotationSpeed *= 1.75f;

                    for (int i = 0; i < 100; i++) crashEmitter3.Emit();
                }

                motion.Translation = crashPosition;
                motion.Rotation = crashRotation;
            }

            float targetVolume;
            // Music drops to at most 0.1 during a crash and eases back to the configured volume
            // afterwards.
            if (playerCar.Stage.StageState == StageState.Crashed) targetVolume = Math.Min(0.1f, GameConfig.MusicVolume);
            else targetVolume = GameConfig.MusicVolume;

            float original = Barrage.Audio.MusicVolume;
            // The media player is updated only when the eased volume actually changed and the game
            // has control of it, which XNA denies while the user plays their own music.
            if (original != targetVolume)
            {
                Barrage.Audio.MusicVolume = GameMath.Damping(Barrage.Audio.MusicVolume, targetVolume, 0.3f, DefaultTimer.LastIntervalSeconds);
                if (original != Barrage.Audio.MusicVolume)
                {
                    if (Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl) Microsoft.Xna.Framework.Media.MediaPlayer.Volume = Barrage.Audio.MusicVolume;
                }
            }

            // Runs after motion and the body translation have been set for this frame.
            base.DoUpdate();
        }

        /// <summary>
        /// New delegates for the same method and target compare equal, so these -= calls detach the
        /// handlers added in the constructor. Clearing playerCar sends wheelRotation to the base
        /// rotation.
        /// </summary>
        public override void Dispose()
        {
            if (playerCar != null)
            {
                playerCar.OnTurboActivated -= new PlayerCar.CarHandler(OnTurboActivated);
                playerCar.Stage.OnCarCrash -= new Logic.Stage.Stage.CrashHandler(OnCarCrash);
            }
            playerCar = null;
            base.Dispose();
        }
    }
}
