using System;
using System.Collections.Generic;
using System.Linq;
using MotorHeat.Logic.Entities;
using Barrage;
using Barrage.Global;
using Microsoft.Xna.Framework;

namespace MotorHeat.Logic.Stage
{
    /// <summary>
    /// Holds all stage information
    /// </summary>
	class Stage : IDisposable
	{
        /// <summary>
        /// Handler signature shared by the stage-wide events, which carry only the stage itself.
        /// </summary>
        public delegate void StageHandler(Stage s);
		public delegate void CrashHandler(Stage s, Traffic t);
        /// <summary>
        /// valid is whatever PlayerCar.TrafficPassed returned for this car; listeners get it
        /// unchanged.
        /// </summary>
        public delegate void TrafficHandler(Stage s, Traffic t, bool valid);
        public delegate void BonusHandler(Stage s, Bonus b);
        public delegate void ExtraScoreHandler(Stage s, uint extraScore);

        // Events
        public event StageHandler OnStageStart = null;
        /// <summary>
        /// Raised once per crash: a second hit while already crashed only queues the car for
        /// removal.
        /// </summary>
        public event CrashHandler OnCarCrash = null;
        public event StageHandler OnLevelPassed = null;
        public event StageHandler OnRoadRecreated = null;
        public event StageHandler OnHurryUp = null;
        public event TrafficHandler OnTrafficPassed = null;
        public event BonusHandler OnBonus = null;
        public event ExtraScoreHandler OnExtraScore = null;

        // Road
        private Road road = null;

        /// <summary>
        /// Read by Update's switch, so a state change made during one frame takes effect on the
        /// next.
        /// </summary>
        public StageState StageState
        {
            get { return state; }
        }
        public bool IsInPlayableState
        {
            get { return state == StageState.Playing; }
        }

        // Stage state
        private StageState state = StageState.Created;
        
        // Handlers
        private TrafficManager trafficManager = null;
        private SceneryManager sceneryManager = null;

        // Entities
        private PlayerCar playerCar = null;
        /// <summary>
        /// Removal from these lists only happens through the pending lists, since items are flagged
        /// while the lists are being iterated.
        /// </summary>
        private List<Traffic> traffic = new List<Traffic>();
        private List<Bonus> bonusItems = new List<Bonus>();
        private List<SceneryItem> sceneryItems = new List<SceneryItem>();

        // Timers
        private Timer stageTimer = new Timer();
        /// <summary>
        /// Stage-timer reading taken when the countdown began; CountdownTimeLeft is measured from
        /// here.
        /// </summary>
        private long countdownStart = 0;

        // Crashed timers (for resuming)
        private const long STAGE_START_COUNTDOWN = 3 * 1000; // 3 seconds
		/// <summary>
		/// Runs only while crashed; the stage timer is paused meanwhile, so crash time is kept out
		/// of stage time.
		/// </summary>
		private Timer crashTimer = new Timer();
		/// <summary>
		/// Restored on resume, so a crash during Starting returns to Starting rather than Playing.
		/// </summary>
		private StageState stateBeforeCrash = StageState.Created;

        // Limits
        private const int MAX_SHEEP_COUNT = 300;

        // Removal pending
        private List<Traffic> removePendingTraffic = new List<Traffic>( 20 );
        /// <summary>
        /// Filled when a bonus scrolls away or is collected, and emptied at the start of the next
        /// UpdateElements.
        /// </summary>
        private List<Bonus> removePendingBonus = new List<Bonus>( 10 );
        private List<SceneryItem> removePendingScenery = new List<SceneryItem>( 20 );


        /// <summary>
        /// Creates a new stage with the specified road
        /// </summary>
        public Stage( Road road )
        {
            // Held until Dispose, which also disposes the road.
            this.road = road;
        }

        /// <summary>
        /// Adds a new player car
        /// </summary>
        public void AddPlayerCar ( PlayerIndex owner ) 
        {
            // Must be called before StartGame, since updates, spawns and collision checks read
            // playerCar without a null check.
            playerCar = new PlayerCar( owner );
            playerCar.SetStage( this );
        }

        /// <summary>
        /// Starts the countdown before the stage
        /// </summary>
        public void StartGame()
        {
			// The countdown is measured against the stage timer's running total, so the timer must
			// already be running here.
			state = StageState.Starting;			
            countdownStart = stageTimer.CurrentTotalTime;

            // Start scenery
            sceneryManager.Start();
        }

        /// <summary>
        /// Starts a new stage
        /// </summary>
        public void StartStage()
        {
			// Resetting the timer here makes stage time count from zero once the countdown ends.
			state = StageState.Playing;
			stageTimer.Reset();
            stageTimer.Resume();

            // Traffic starts spawning only after the countdown, so the road is empty during
            // Starting.
            trafficManager.Start();
            if ( OnStageStart != null )
                OnStageStart( this );
        }

        /// <summary>
        /// Pauses the game
        /// </summary>
        public void Pause()
        {
            // Only a running stage can pause; pausing during the countdown or a crash does
            // nothing.
            if ( state != StageState.Playing )
                return;
            stageTimer.Pause();
            state = StageState.Paused;
            // The car is disabled again every frame while paused by Update.
            playerCar.Disable();
        }

        /// <summary>
        /// Resumes the stage
        /// </summary>
        public void Resume()
        {
            // Resuming does not re-enable the car; that is left to the player car itself.
            if ( state != StageState.Paused )
                return;
            stageTimer.Resume();
            state = StageState.Playing;
        }

        /// <summary>
        /// Is the game paused?
        /// </summary>
        public bool IsPaused
        {
            get { return ( state == StageState.Paused ); }
        }

        /// <summary>
        /// Is the game finished?
        /// </summary>
        public bool IsFinished
        {
            get { return ( state == StageState.Finished ); }
        }

        /// <summary>
        /// Updates the current stage
        /// </summary>
        public void Update ()
        {
            // The stage timer is still clocked while Crashed or Finished, though it is paused
            // there. After Dispose there is no timer.
            if ( state != StageState.Paused && stageTimer != null )
                stageTimer.Clock();

            switch ( StageState )
			{
				case StageState.Starting:
          			// When the countdown hits zero, the stage starts and elements are still
          			// updated in the same frame.
          			if ( CountdownTimeLeft <= 0 )
						StartStage();
					// Elements update during the countdown too, so scenery and the car move before
					// play begins.
					UpdateElements();
					break;
					
				case StageState.Playing:
					UpdateElements();
					break;
					
				case StageState.Crashed:
					// Only the crash timer advances here; no elements update while crashed, so the
					// scene freezes.
					crashTimer.Clock();
					if ( CrashedTimeLeft <= 0 )
                        ResumeCrash();
                    break;
					
				case StageState.Finished:
					// Disabled every frame so no later call can re-enable control after the stage
					// ends; after Dispose there is no car.
					if ( playerCar != null )
						playerCar.Disable();
					break;

                case StageState.Paused:
                    playerCar.Disable();
                    break;
			}
        }

        /// <summary>
        /// The level passed
        /// </summary>
        private void OnLevelUp()
        {
            if ( OnLevelPassed != null )
                OnLevelPassed( this );
        }

        /// <summary>
        /// Hurry up!
        /// </summary>
        private void HurryUp()
        {
            if ( OnHurryUp != null )
                OnHurryUp( this );
        }

        /// <summary>
        /// Updates all stage elements
        /// </summary>
        private void UpdateElements()
        {
            // Updates removals
            RemovePendingTraffic();
            // Items flagged last frame are removed before any iteration, so no list changes during
            // a foreach below.
            RemovePendingScenery();
            RemovePendingBonus();

            // Update scenery manager
            if ( sceneryManager != null )
                sceneryManager.Update();

            // Updates all traffic
            foreach ( Traffic t in TrafficCars )
                t.Update();

            // Updates all bonus
            foreach ( Bonus b in BonusItems )
                b.Update();

            // Update car
            UpdateCar();

            // Passing is checked before crashing, so a car can count as passed in the same frame
            // it is hit.
            CheckTrafficPassed();
            CheckCarCrash();
            CheckBonus();

            // Checks removal
            CheckTrafficRemoval();
            // Removal is only queued here and carried out on the next frame.
            CheckBonusRemoval();
            CheckSceneryRemoval();

            // Updates traffic
            if ( trafficManager != null )
                trafficManager.Update();
            
        }
        
		/// <summary>
		/// Updates the player car
		/// </summary>
		private void UpdateCar()
		{
            playerCar.Update();
            // The check runs on every update; the event fires only when a new road portion is
            // generated and someone listens.
            if ( Road.checkGeneration( playerCar.RoadPosition.Y ) &&
                 OnRoadRecreated != null )
                // A new portion was generated
                OnRoadRecreated( this );
            
		}
        
        /// <summary>
        /// Finishes the stage
        /// </summary>
        public void FinishStage()
        {
            // Final: Pause and Resume ignore this state, and nothing here leaves it.
            state = StageState.Finished;
            stageTimer.Pause();

            playerCar.Disable();
        }

        /// <summary>
        /// Spawns a new traffic vehicle in a given lane
        /// </summary>
		public void SpawnTraffic( int lane, float speed, float yOffset, bool changeLanes )
		{
			// Spawn
			Traffic t = new Traffic( new Vector2( lane, playerCar.RoadPosition.Y + GameGlobals.TrafficSpawnDistance + yOffset ), speed, changeLanes );
            // Spawned 500 units ahead of the player plus yOffset, so a negative offset brings it
            // closer.
            t.SetStage( this );
            traffic.Add(t);
		}

        /// <summary>
        /// Spawns a new bonus in a given lane
        /// </summary>
        public void SpawnBonus( int lane, BonusType bonusType )
        {
            // Bonuses always appear exactly 500 units ahead of the player.
            Bonus b = new Bonus( new Vector2( lane, playerCar.RoadPosition.Y + GameGlobals.TrafficSpawnDistance ), bonusType );
            b.SetStage( this );
            bonusItems.Add( b );
        }

        /// <summary>
        /// Spawns a new scenery type at a given position
        /// </summary>
        public void SpawnScenery( SceneryType type, float yPosition )
        {
            SceneryItem i = new SceneryItem( yPosition, type );
            i.SetStage( this );
            sceneryItems.Add( i );
        }

        /// <summary>
        /// Checks if an element needs removal
        /// </summary>
        private void CheckTrafficRemoval()
        {
            // Check traffic
            foreach ( Traffic t in traffic )
            {
                // Traffic is dropped 200 units behind the player; scenery lasts until 300.
                if ( t.RoadPosition.Y < playerCar.RoadPosition.Y - GameGlobals.TrafficRemoveDistance )
                    removePendingTraffic.Add( t );
            }
        }

        /// <summary>
        /// Checks if an element needs removal
        /// </summary>
        private void CheckBonusRemoval()
        {
            // Check bonus
            foreach ( Bonus b in bonusItems )
            {
                if ( b.RoadPosition.Y < playerCar.RoadPosition.Y - GameGlobals.TrafficRemoveDistance )
                    removePendingBonus.Add( b );
            }
        }

        /// <summary>
        /// Checks if an element needs removal
        /// </summary>
        private void CheckSceneryRemoval()
        {
            // Check scenery
            foreach ( SceneryItem i in sceneryItems )
            {
                // Scenery gets a longer margin than traffic and bonuses before it is dropped.
                if ( i.RoadPositionY < playerCar.RoadPosition.Y - GameGlobals.SceneryRemoveDistance )
                    removePendingScenery.Add( i );
            }
        }
        
        /// <summary>
        /// Removes traffic that is out of view
        /// </summary>
        private void RemovePendingTraffic()
        {
            // Removes traffic that is out of view
            foreach ( Traffic t in removePendingTraffic )
                traffic.Remove( t );
            // Cleared after removal so a car flagged twice, such as crashed and also out of view,
            // is handled once.
            removePendingTraffic.Clear();
        }

        /// <summary>
        /// Removes bonus that is out of view
        /// </summary>
        private void RemovePendingBonus()
        {
            // Removes bonus that is out of view
            foreach ( Bonus b in removePendingBonus )
                bonusItems.Remove( b );
            // Collected bonuses are removed here a frame later, so each one must fire OnBonus only
            // once.
            removePendingBonus.Clear();

        }

        /// <summary>
        /// Removes scenery that is out of view
        /// </summary>
        private void RemovePendingScenery()
        {
            // Removes scenery that is out of view
            foreach ( SceneryItem i in removePendingScenery )
                sceneryItems.Remove( i );
            removePendingScenery.Clear();

        }

        /// <summary>
        /// Sets and hooks up the traffic manager
        /// </summary>
        public void SetTrafficManager( TrafficManager manager )
        {
            trafficManager = manager;
            // Handlers are added on each call, so setting a manager twice subscribes twice.
            trafficManager.OnLevelEnd += new TrafficManager.LevelEndHandler( OnLevelUp );
            trafficManager.OnHurryUp += new TrafficManager.HurryUpHandler( HurryUp );
        }

        /// <summary>
        /// Sets the scenery manager
        /// </summary>
        public void SetSceneryManager( SceneryManager manager )
        {
            sceneryManager = manager;
        }

        /// <summary>
        /// Returns the road
        /// </summary>
        public Road Road
        {
            get { return road; }
        }

        /// <summary>
        /// Returns the traffic manager
        /// </summary>
        public TrafficManager TrafficManager
        {
            get { return trafficManager; }
        }

        /// <summary>
        /// Returns the scenery manager
        /// </summary>
        public SceneryManager SceneryManager
        {
            get { return sceneryManager; }
        }

        /// <summary>
        /// Returns the player car
        /// </summary>
        public PlayerCar PlayerCar
        {
            get { return playerCar; }
        }

        /// <summary>
        /// Returns all traffic
        /// </summary>
        public List<Traffic> TrafficCars
        {
            get { return traffic; }
        }

        /// <summary>
        /// Returns all bonus items
        /// </summary>
        public List<Bonus> BonusItems
        {
            get { return bonusItems; }
        }

        /// <summary>
        /// Returns all scenery items
        /// </summary>
        public List<SceneryItem> SceneryItems
        {
            get { return sceneryItems; }
        }

        /// <summary>
        /// Returns the stage timer
        /// </summary>
        public Timer Timer
        {
            get { return stageTimer; }
        }

        /// <summary>
        /// Returns the amount of milliseconds left
        /// until stage start
        /// </summary>
        public long CountdownTimeLeft
        {
            get 
            {
                // Negative once the countdown has passed; Update treats any value at or below zero
                // as finished. For example, a start at 2000 ms with total time 4500 gives 500 ms
                // left.
                return ( countdownStart + STAGE_START_COUNTDOWN - Timer.TotalTime );
            }
        }

        /// <summary>
        /// Returns the amount of milliseconds left until player
        /// resumes
        /// </summary>
        public long CrashedTimeLeft
        {
            get
            {
                // Uses the same 3 second length as the start countdown.
                return STAGE_START_COUNTDOWN - crashTimer.TotalTime;
            }
        }

        /// <summary>
        /// Checks if player had a crash
        /// </summary>
        private void CheckCarCrash()
        {
            // While invincible, traffic passes straight through with no crash and no removal.
            if ( PlayerCar.IsInvincible )
                return;

            // Half-extents in road units: X is the lane axis and Y the distance along the road.
            float halfWidth = 0.2875f;
            float halfLength = 2.8f;

            // Calculate X positions
            float minX = playerCar.RoadPosition.X - halfWidth;
            float maxX = playerCar.RoadPosition.X + halfWidth;

            // Calculate Y positions
            float carY = playerCar.RoadPosition.Y + halfLength;

            // Checks traffic
            foreach ( Traffic t in traffic )
            {
                // Check Y positions
                if ( !GameMath.Between( t.RoadPosition.Y - halfLength, t.RoadPosition.Y + halfLength, carY ) )
                    continue;

                // Check X positions
                if ( maxX < ( t.RoadPosition.X - halfWidth ) ||
                     minX > ( t.RoadPosition.X + halfWidth ) )
                    continue;

                // Real collision!
                // Uhoh, crashed!
                this.Crashed( t );
                // Stops at the first hit, so only one car crashes per frame.
                break;
            }
        }

        /// <summary>
        /// Checks if player got a bonus
        /// </summary>
        private void CheckBonus()
        {
            float halfWidth = 0.2875f;
            float halfLength = 2.8f;

            // Calculate X positions
            float minX = playerCar.RoadPosition.X - halfWidth;
            float maxX = playerCar.RoadPosition.X + halfWidth;

            // Calculate Y positions
            float carY = playerCar.RoadPosition.Y + halfLength;

            // Checks bonus
            foreach ( Bonus b in bonusItems )
            {
                // Check Y positions
                if ( !GameMath.Between( b.RoadPosition.Y - halfLength, b.RoadPosition.Y + halfLength, carY ) )
                    continue;

                // Check X positions
                if ( maxX < ( b.RoadPosition.X - halfWidth ) ||
                     minX > ( b.RoadPosition.X + halfWidth ) )
                    continue;

                // Real collision!
                // GOT IT!
                this.GotBonus( b );
                // Stops at the first hit, so at most one bonus is collected per frame.
                break;
            }
        }

        /// <summary>
        /// Gets a bonus
        /// </summary>
        private void GotBonus( Bonus b )
        {
            // Queued before being applied, so the bonus disappears even if a handler changes the
            // lists.
            removePendingBonus.Add( b );
            
            b.ApplyBonus();

            if ( OnBonus != null )
                OnBonus( this, b );
        }

        /// <summary>
        /// Adds extra score to the player
        /// </summary>
        public void AddExtraScore( uint extraScore )
        {
            if ( OnExtraScore != null )
                OnExtraScore( this, extraScore );
        }

        /// <summary>
        /// Resumes the game from a crash
        /// </summary>
		private void ResumeCrash()
		{
			state = stateBeforeCrash;
			// Invincibility on resume keeps the car from crashing again straight away into nearby
			// traffic.
			playerCar.SetInvincible( true );
            // Each crash costs 10 seconds of the traffic manager's time.
            trafficManager.SubtractTime( GameGlobals.CrashTimeLost );
            stageTimer.Resume();
		}

        /// <summary>
        /// Crashed in traffic!
        /// </summary>
        private void Crashed( Traffic traffic )
        {
            // Remove the crashed traffic
            removePendingTraffic.Add( traffic );

            // Are we already crashed?
            if ( state == StageState.Crashed )
                return;

            // Saves the state
            stateBeforeCrash = state;

            // Change state
			state = StageState.Crashed;

			// Start timer
			crashTimer.Reset();
			crashTimer.Resume();
            // Paused so the stage clock does not advance during the crash pause.
            stageTimer.Pause();

            // So long car...
            playerCar.Crashed();

            if ( OnCarCrash != null )
                OnCarCrash( this, traffic );
        }

        /// <summary>
        /// Checks if a traffic was passed
        /// </summary>
        private void CheckTrafficPassed()
        {
            float halfLength = 2.8f;

            foreach ( Traffic t in traffic )
            {
                if ( t.IsPassed )
                    continue;
                // Passed once the car lies more than one car length behind the player; IsPassed
                // ensures it counts once.
                if ( t.RoadPosition.Y < playerCar.RoadPosition.Y - halfLength )
                    // Traffic passed!
                    TrafficPassed( t );
            }

            
        }

        /// <summary>
        /// A traffic car was passed
        /// </summary>
        private void TrafficPassed( Traffic t )
        {
            t.SetPassed();
            // Marked passed first so a re-entrant check cannot score the same car twice.
            bool valid = playerCar.TrafficPassed( t );

            if ( OnTrafficPassed != null )
                OnTrafficPassed( this, t, valid );
            
        }

        ~Stage()
        {
            // Dispose may run twice, once directly and again from the finalizer; every step
            // tolerates repeats.
            Dispose();
        }

        public void Dispose()
        {
            // OnLevelPassed is not among the events cleared here.
            OnStageStart = null;
            OnCarCrash = null;
            OnRoadRecreated = null;
            OnTrafficPassed = null;
            OnHurryUp = null;
            OnBonus = null;
            OnExtraScore = null;
            trafficManager = null;
            sceneryManager = null;
            stageTimer = null;

            // Set to Finished so Update does no more stage work after Dispose.
            state = StageState.Finished;

            if ( playerCar != null )
            {
                playerCar.Disable();
                playerCar = null;
            }
            if ( road != null )
            {
                road.Dispose();
                road = null;
            }
        }
	}
}
