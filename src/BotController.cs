/*
 * Steers a tank bot's turret on the owning client. Each frame it picks one enemy, measures the
 * horizontal and vertical angle from the weapon's muzzle to that enemy's target point, and turns
 * those errors into the tank's right-stick axes. When the errors are tiny, it writes them straight
 * into the turret rotations instead. The team player and bot lists are fetched lazily over several
 * frames before any aiming starts. The trigger on WeaponBotFire is released at the start of every
 * aiming frame. It is pressed only when the aim is inside FireIfAngle, the weapon is Ready and a
 * line-of-sight ray is clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotController : Photon.MonoBehaviour
{
	public string[] AttackTags = new string[]{"BotWC","PlayerWC"};
	public bool UseAutoSearch = false;
	/// <summary>
	/// Both angle errors, in degrees, must be under FireIfAngle before the bot may shoot. Under
	/// StopNavodkaAngle, the remaining error is applied in one step instead of through the axes.
	/// </summary>
	public float FireIfAngle = 1;
	public float StopNavodkaAngle = 0.05f;
	
	public float Distance = 50.0f;
	/// <summary>
	/// Raycast mask for layer 11 only. A hit on that layer between muzzle and target blocks firing.
	/// </summary>
	int LayerMask = 1 << 11;

	public List<UnitAbstract> Colliders2 = new List<UnitAbstract>();

	private List<UnitAbstract> RedPlayersList;
	private List<UnitAbstract> BluePlayersList;
	
	private List<UnitAbstract> RedBotsList;
	private List<UnitAbstract> BlueBotsList;
	
	private Vector3 TurretOrientationup = Vector3.zero;
	private Vector3 Norm = Vector3.zero;
	private Vector3 WeaponStartPointPosition = Vector3.zero;
	private Vector3 WeaponStartPointRight = Vector3.zero;
	private Vector3 WeaponStartPointforward = Vector3.zero;
	private Vector3 WeaponStartPointUp = Vector3.zero;
	private Vector3 ThisTransformPosition;
	
	/// <summary>
	/// Read only when UseAutoSearch is false. The last live entry becomes the target.
	/// </summary>
	public List<UnitAbstract> Targets = null;
	public GameObject Target = null;
	private NavMeshAgent Agent;
	public UnitAbstract Unit;
	public TankUnitAbstract Tolkatel;
	public bool AttackPlayers = false;
	private StartScript StartScript;
	private GameObject TargetForFire = null;


	private Transform WeaponStartPoint = null;
	private float eulertotarget = 0;
	private float eulertoforward = 0 ;
	/// <summary>
	/// Signed yaw error (y) and pitch error (z) to the current target, in degrees, recomputed every
	/// aiming frame.
	/// </summary>
	public float y = 0;
	public float z = 0;
	
	private float f = 0;

	private WeaponBotFire WeaponBotFire;
	
	public float CurTime = 0;
	public float UpdateTime = 1;
	private float CurDist = 0;
	
	public LevelHelper BotsManager;
	
	public UnitAbstract UATemp = null;
	

	void Start()
	{
		
		
		Unit = GetComponent<UnitAbstract>();
		// The hard cast means this component only works on a TankUnitAbstract. Any other unit type
		// throws here.
		Tolkatel = (TankUnitAbstract)Unit;
		WeaponBotFire = this.GetComponent<WeaponBotFire> ();
		UpdateTime = Random.Range(4.0F, 5.0F);
		// Update falls back to the LevelHelper on the object named LevelHelper if this lookup
		// gives null.
		BotsManager = GameObject.Find("Bots").GetComponent<TrainingLevelHelper>();
		
		
	}
	
	
	void Update ()
	{
		
		
		// Only the owning client runs the bot, and a dead unit does nothing.
		if ( photonView.isMine &&Unit.IsLive)
		{
			ThisTransformPosition = this.transform.position;
			// Each missing reference is filled in and the frame ends, so the first aim can come up
			// to six frames later. The player lists are read through StartScript, so StartScript
			// must come first.
			if(StartScript==null)
			{
				
				this.StartScript = GameObject.Find("GameRoundManager").GetComponent<StartScript>();
				Debug.Log("Finding StartScript");
				return;
			}
			
			
			
			if (this.RedPlayersList==null){
				this.RedPlayersList = StartScript.LevelHelper.RedPlayers;
				
				Debug.Log("Finding PlayerList");
				return;
			}
			
			if (this.BluePlayersList==null){
				this.BluePlayersList = StartScript.LevelHelper.BluePlayers;
				
				Debug.Log("Finding PlayerList");
				return;
			}
			
			
			if (this.BotsManager==null){
				BotsManager = GameObject.Find("LevelHelper").GetComponent<LevelHelper>();
				Debug.Log("Finding LevelHelper");
				return;
			}
			
			if (this.RedBotsList==null){
				this.RedBotsList = BotsManager.RedBots;
				
				Debug.Log("Finding RedBotsList");
				return;
			}
			
			if (this.BlueBotsList==null){
				this.BlueBotsList = BotsManager.BlueBots;
				
				Debug.Log("Finding BlueBotsList");
				return;
			}
			
			// Per-frame reset: the search radius goes back to Distance and the trigger is
			// released, so firing must pass every check again this frame.
			TargetForFire = null;
			CurDist = Distance;
			WeaponBotFire.pressed = false;
			
			UATemp = null;
			// Keeps the nearest enemy strictly closer than CurDist, shrinking CurDist as it goes.
			// Team 0 searches the blue lists, any other team the red ones. Example: with Distance
			// 50 and enemies at 40 and 30, the one at 30 wins. An enemy at exactly 50 is never
			// picked.
			if (UseAutoSearch){
				if (AttackPlayers){
					if(Unit.Team==0) {
						
						for (int i=0;i<BluePlayersList.Count;i++){
							if (Vector3.Distance(BluePlayersList[i].transform.position, ThisTransformPosition)<CurDist ){
								
								UATemp = BluePlayersList[i];
								CurDist = Vector3.Distance(BluePlayersList[i].transform.position, ThisTransformPosition);
							}
						}}
					else {
						
						for (int i=0;i<RedPlayersList.Count;i++){
							if (Vector3.Distance(RedPlayersList[i].transform.position, ThisTransformPosition)<CurDist ){
								
								UATemp = RedPlayersList[i];
								CurDist = Vector3.Distance(RedPlayersList[i].transform.position, ThisTransformPosition);
							}
						}
					}
				}
				else
				if(Unit.Team==0) {
					
					for (int i=0;i<BlueBotsList.Count;i++){
						if (Vector3.Distance(BlueBotsList[i].transform.position, ThisTransformPosition)<CurDist ){
							
							UATemp = BlueBotsList[i];
							CurDist = Vector3.Distance(BlueBotsList[i].transform.position, ThisTransformPosition);
						}
					}
					
				}
				else {
					
					for (int i=0;i<RedBotsList.Count;i++){
						if (Vector3.Distance(RedBotsList[i].transform.position, ThisTransformPosition)<CurDist ){
							
							UATemp = RedBotsList[i];
							CurDist = Vector3.Distance(RedBotsList[i].transform.position, ThisTransformPosition);
						}
					}
				}
			}
			else {
				
				// Later live entries overwrite earlier ones, so with [A live, B dead, C live] the
				// target is C.
				for (int i=0;i<Targets.Count;i++){
					
					if (Targets[i].IsLive) {
						
						UATemp = Targets[i];
					}
					
				}
			}
			
			
			
			if (UATemp!=null)
			{
				
				WeaponStartPoint = Unit.UnitWeapons[0].WeaponStartPoints[0];
				WeaponStartPointPosition =   WeaponStartPoint.position; 
				WeaponStartPointRight = WeaponStartPoint.right; 
				WeaponStartPointforward = WeaponStartPoint.forward; 
				WeaponStartPointUp = WeaponStartPoint.up; 
				
				Norm =   (UATemp.TargetPoint.transform.position- WeaponStartPointPosition).normalized;
				
				TurretOrientationup = Tolkatel.TankTurretPhysics.TurretOrientation.up;
				// Yaw error: Norm's component along the turret's up axis is removed, the unsigned
				// angle to the turret's forward is taken, and it is signed by the right component.
				// Targets to the right are positive.
				y  = Vector3.Angle( (Norm - Vector3.Dot( Norm, TurretOrientationup ) * TurretOrientationup).normalized, Tolkatel.TankTurretPhysics.TurretOrientation.forward) * Mathf.Sign( Vector3.Dot( (Norm - Vector3.Dot( Norm, TurretOrientationup ) * TurretOrientationup).normalized, Tolkatel.TankTurretPhysics.TurretOrientation.right) );
				
				// Pitch error: the same projection in the plane across the muzzle's right axis,
				// signed by the downward component. A target below the muzzle is positive.
				z  = Vector3.Angle( (Norm - Vector3.Dot( Norm, WeaponStartPointRight) * WeaponStartPointRight).normalized, WeaponStartPointforward) * Mathf.Sign( Vector3.Dot( (Norm - Vector3.Dot( Norm, WeaponStartPointRight) * WeaponStartPointRight).normalized,  -WeaponStartPointUp) );
				
				
				if( Mathf.Abs(y)< this.FireIfAngle  && Mathf.Abs(z)<this.FireIfAngle)
				{
					
					TargetForFire = UATemp.gameObject;
					
					// Inside the snap cone, the leftover error is added to the turret angles
					// directly and the stick input is zeroed.
					if(Mathf.Abs(y)< this.StopNavodkaAngle && Mathf.Abs(z)<this.StopNavodkaAngle)
					{
						
						Tolkatel.TankTurretPhysics.LocalTowerRotation +=y;
						Tolkatel.TankTurretPhysics.LocalTurretBaseRotation +=z;
						Tolkatel.RightHorizontalAxis = 0;
						Tolkatel.RightVericalAxis = 0;
					}else {
						// Proportional steering with gain 1/10 inside the fire cone: y = 0.5 gives
						// -0.05.
						Tolkatel.RightHorizontalAxis = Mathf.Clamp(  -y/10, -1, 1 );
						Tolkatel.RightVericalAxis = Mathf.Clamp(  -z/10, -1, 1 );
					}
					
					
					if(WeaponBotFire.Ready)
					{
						
						// The ray runs exactly from muzzle to target point, so only layer-11
						// colliders in between block the shot.
						if (!Physics.Raycast(WeaponStartPointPosition,(UATemp.TargetPoint.transform.position -WeaponStartPointPosition).normalized, Vector3.Distance(WeaponStartPointPosition,UATemp.TargetPoint.transform.position),LayerMask))
						{
							WeaponBotFire.pressed = true;
						}
						
					}
				}
				else
				{
					
					// Outside the fire cone the gain doubles to 1/5 and saturates: y = 3 gives
					// -0.6, and y = 10 clamps to -1.
					Tolkatel.RightHorizontalAxis = Mathf.Clamp(  -y/5, -1, 1 );
					Tolkatel.RightVericalAxis = Mathf.Clamp(  -z/5, -1, 1 );
					
				}
				
			}
			
		}
	}
}
