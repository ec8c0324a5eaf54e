/*
 * Runs the playing section: it wires stage and game events to the pause layout, builds the scenes
 * and a render chain, and drives pausing, trial limits and gamer presence each frame. InitScenes
 * has to run before InitRenderProcesses, because the render chain reads scene, HUDScene and
 * layoutScene. A frame passes through the cube map, an antialiased stage pass blurred into BlurRT,
 * bloom, and then a final pass that takes the bloom output alongside the HUD, pause layout and
 * awards scenes. Finish only picks the next section id; Dispose unhooks the game event and tears
 * everything down.
 */
using System;
using Barrage;
using Barrage.Elements;
using Barrage.Global;
using Barrage.Render;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotorHeat.Logic.Stage;
using MotorHeat.Meshes;
using Microsoft.Xna.Framework.GamerServices;
using MotorHeat.Logic.Mode;
using MotorHeat.Template;
using MotorHeat.Scenes;
using Microsoft.Xna.Framework.Content;
using Barrage.GameUtils.Awards;
using MotorHeat.Items.Game;
using MotorHeat.Logic.Entities;
using Barrage.Input;
using Barrage.GUI;
using Barrage.GameUtils.Render;
using Barrage.GUI.Controls;
using GroupControls = Barrage.GUI.Controls.GroupControls;
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Audio;
using Barrage.Scenes;
using Barrage.GameUtils.Meshes;
using MotorHeat.Logic.Mode.Sprint;

namespace MotorHeat.Sections {
	class StageSection : GameSection {
		StageScene scene;
		HUDScene HUDScene;
		Scene layoutScene;
		Stage stage;
		Layout pauseLayout;
		CubeMapRenderProcess cubeMap;
		MHFinalPass finalPass;
		bool firstFrame = true;

		public StageSection(Stage stage) : base() {
			GameManager.CurrentGame.OnStageFinished += OnStageFinished;
			this.stage = stage;
			stage.OnLevelPassed += OnLevelPassed;
			pauseLayout = Layout.Load("Pause");
			((Group)pauseLayout.GetControl("MainMenuGroup")).OnCancel += OnResume;
			((GroupControls.Button)pauseLayout.GetControl("MainMenuGroup/Resume")).OnInteraction += OnResume;
			((GroupControls.Button)pauseLayout.GetControl("MainMenuGroup/Exit")).OnInteraction += OnExit;
			pauseLayout.OnCancel += OnResume;
		}

		private void OnLevelPassed(Stage s) {
			// In trial mode, passing to level 9 pauses the stage and offers the purchase dialog;
			// trialCausedPause keeps it paused until the game is no longer in trial mode.
			if(s.TrafficManager.CurrentLevel == 9 && Guide.IsTrialMode) {
				Controls.IgnoreIndices = false;
				trialCausedPause = true;
				ShowTrialDialog();
				stage.Pause();
			}
		}

		private void ShowTrialDialog() {
			pauseLayout.ShowDialog(Barrage.Language.LanguageManager.Texts["TRIAL_ENDED_TITLE"], string.Format(Barrage.Language.LanguageManager.Texts["TRIAL_ENDED_{0}_{1}"], ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.B)), DialogOptions.YesNo, OnTrialModeDialog);
		}

		private void OnTrialModeDialog(DialogResult result, PlayerIndex whoPressed) {
			if(result == DialogResult.Yes) GameUtils.TryBuy(whoPressed, pauseLayout);
			else ForceExit();
		}

		/// <summary>
		/// The three OnResume overloads match the group-cancel, layout-cancel and button delegates,
		/// so every pause exit ends in Resume.
		/// </summary>
		bool OnResume(Group group, PlayerIndex whoPressed) {
			Resume();
			return true;
		}

		/// <summary>
		/// guideCausedPause marks a pause triggered by the Guide overlay, which MainLoop lifts
		/// automatically once the Guide closes.
		/// </summary>
		bool guideCausedPause = false;
		bool trialCausedPause = false;
		void Resume() {
			// Resume is refused while a trial pause is active and the game is still a trial, so
			// cancelling the pause menu can't bypass the limit.
			if(trialCausedPause && Guide.IsTrialMode)
				return;
			trialCausedPause = false;
			Controls.ClearForcedPlayerIndex();
			stage.Resume();
		}

		bool OnResume(Layout layout, PlayerIndex whoPressed) {
			Resume();
			return true;
		}

		void OnResume(GroupControls.Button buttonPressed, PlayerIndex whoPressed) {
			Resume();
		}

		public override int Id {
			get {
				return GameSectionsId.Playing;
			}
		}

		public override void InitSection() {
			base.InitSection();
		}

		public void InitScenes() {
			scene = new StageScene(stage);
			AddScene(scene);

			switch(GameManager.GameMode) {
				case GameMode.Sprint: {
					HUDScene = new SprintHUDScene(stage);
					HUDScene.OnFinishConfirm += OnFinishConfirm;
					HUDScene.RoadCamera = scene.RoadCamera;
					break;
				}
			}
			AddScene(HUDScene);
			layoutScene = new LayoutScene(pauseLayout);
			AddScene(layoutScene);
			AddScene(AwardsScene.Instance);
		}

		public void InitRenderProcesses() {
			initRenderProcesses();
		}

		protected override void initScenes() {
		}

		protected override void initRenderProcesses() {
			// The cube map renders the scene's reflected sub-scene, and its texture is handed back
			// to the scene.
			Scene reflectedScene = scene.GetSubScene();

			//CubeMap
			cubeMap = MotorHeatGame.CubeMapRP;
			cubeMap.Clear();
			cubeMap.addSource(reflectedScene);
			AddRenderProcess(cubeMap);
			scene.CubeMap = cubeMap.CubeMap.GetTexture();
			

			//Antialiasing RenderPass
			RenderPass2D trackPass = MotorHeatGame.AntialiasPass;
			trackPass.Clear();
			// The track pass keeps the colour buffer but clears depth; its output feeds the blur
			// process, which writes into BlurRT, and bloom then reads that texture.
			trackPass.MustClearColor = false;
			trackPass.MustClearDepth = true;
			trackPass.ZCull = true;
			trackPass.addSource(scene);
			trackPass.BackgroundColor = Color.Green;

			MHBlurRenderProcess blurRP = new MHBlurRenderProcess(stage, scene.Camera, trackPass);
			AddRenderProcess(blurRP);

			RenderTarget2D blurRT = MotorHeatGame.BlurRT;
			blurRP.SetRenderTarget(blurRT, false);

			BloomRenderProcess bloomRP = MotorHeatGame.BloomProcess;
			bloomRP.SetSource(blurRT.GetTexture());
			AddRenderProcess(bloomRP);
			RenderTarget2D bloomRT = bloomRP.RenderTarget;
			RenderProcess finalRP = new RenderProcess();
			finalRP.FinalRenderPass.MustClearColor = false;
			finalRP.FinalRenderPass.MustClearDepth = false;
			finalRP.FinalRenderPass.ZCull = false;
			finalPass = new MHFinalPass(bloomRT.GetTexture(), stage);
			finalRP.addIntermediatePass(finalPass);
			
			finalRP.addSource(HUDScene);
			finalRP.addSource(layoutScene);
			finalRP.addSource(AwardsScene.Instance);
			
			AddRenderProcess(finalRP);
		}

		private void OnExit(GroupControls.Button buttonPressed, PlayerIndex whoPressed) {
			ForceExit();
		}

		void ForceExit() {
			Controls.ClearForcedPlayerIndex();
			// The stage is finished first, and then Finish(Exit) picks the main menu for Sprint.
			GameManager.CurrentGame.FinishStage();
			Finish(HUDScene.EFinishAction.Exit);
		}

		private void OnFinishConfirm(HUDScene.EFinishAction action) {
			Finish(action);
		}

		private void OnStageFinished(GameData data) {
			if(data is SprintGameData) {
				Jukebox.Instance.Stop();
			}
			HUDScene.ShowResults();
		}

		private void Finish(HUDScene.EFinishAction action) {
			if(action == HUDScene.EFinishAction.Retry) {
				// Retry goes straight to the loading section and skips the mode-based return below.
				Engine.Game.NextGameSectionId = GameSectionsId.LoadSection;
				return;
			}
			switch(GameManager.GameMode) {
				case GameMode.Sprint: {
					Engine.Game.NextGameSectionId = GameSectionsId.MainMenu;
					break;
				}
			}
		}

		public override void MainLoop() {
			// The cube map is redrawn on the first frame and then on frames whose count is a
			// multiple of 5, for example 0, 5 and 10.
			cubeMap.Enabled = firstFrame || (Engine.Instance.ElapsedFrames % 5 == 0);
			firstFrame = false;
			foreach(SignedInGamer g in Gamer.SignedInGamers) {
				// Presence alternates between score and level every 5000 units of TotalTime: 0 to
				// 4999 shows the score, and 5000 to 9999 shows the level.
				if(Timer.DefaultTimer.TotalTime / 5000 % 2 == 0) {
					g.Presence.PresenceMode = GamerPresenceMode.Score;
					g.Presence.PresenceValue = (int)GameManager.CurrentGame.ScoreManager.CurrentScore;
				} else {
					g.Presence.PresenceMode = GamerPresenceMode.Level;
					g.Presence.PresenceValue = (int)stage.TrafficManager.CurrentLevel;
				}
			}
			GameManager.CurrentGame.Update();
			HUDScene.Enabled = !stage.IsPaused;
			if(stage.IsPaused) {
				// A Guide-caused pause resumes by itself once the Guide closes, and any other
				// pause updates the pause layout; a trial pause reopens its dialog whenever none
				// is shown.
				if(guideCausedPause && !Guide.IsVisible) {
					guideCausedPause = false;
					Resume();
				} else pauseLayout.Update();
				if(trialCausedPause && Guide.IsTrialMode && !pauseLayout.IsDialogShown)
					ShowTrialDialog();
			} else {
				// The cube map is centred one unit above the player car.
				cubeMap.RenderOrigin = stage.PlayerCar.WorldMatrix.Translation + Vector3.UnitY * 1;
				PlayerCar player = stage.PlayerCar;
				// A disconnected pad or Start pauses the stage and forces Controls to the owner's
				// index. The Guide check runs last, so if the Guide is also visible the pause is
				// marked as Guide-caused.
				if(!Gamepad.Instance(player.Owner).Connected) {
					guideCausedPause = false;
					Controls.SetForcedPlayerIndex(player.Owner);
					stage.Pause();
				}
				if(Controls.Start(player.Owner)) {
					guideCausedPause = false;
					Controls.SetForcedPlayerIndex(player.Owner);
					stage.Pause();
				}
				if(Guide.IsVisible) {
					guideCausedPause = true;
					stage.Pause();
				}
			}
			finalPass.Color = new Color(scene.CurrentLightColor);
			layoutScene.Enabled = stage.IsPaused;
		}

		public override void Dispose() {
			Jukebox.Instance.Stop();
			if(GameManager.CurrentGame != null) GameManager.CurrentGame.OnStageFinished -= OnStageFinished;
			if(scene != null) scene.Dispose();
			scene = null;
			if(HUDScene != null) HUDScene.Dispose();
			if(GameManager.CurrentGame != null) GameManager.CurrentGame.DisposeStage();
			HUDScene = null;
			stage = null;
			base.Dispose();
			// Collecting, waiting for finalizers and collecting again also frees objects released
			// by those finalizers.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
	}
}
