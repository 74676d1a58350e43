/*
 * Extends the level helper for a training match. The owning client streams which networked unit
 * fills each bot respawn slot, and other clients rebind their slots to match. Every client redraws
 * the red:blue target count and its team labels each frame. Only the owner marks the game closed
 * and ends the round once one side has no targets left.
 */
using UnityEngine;
using System;
using System.Linq;

public class TrainingLevelHelper : LevelHelper {

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if (stream.isWriting){
			// The writer sends the slot count first, then one view ID per slot, with -1 for an
			// empty slot; the reading branch depends on this order.
			stream.SendNext(BotRespawnItems.Count);
			for(int b=0;b<BotRespawnItems.Count;b++){
				if(BotRespawnItems[b].ActiveUnit==null){
					stream.SendNext(-1);
				}else{
					stream.SendNext(BotRespawnItems[b].ViewID);
				}
			}
		}else{
			int CurrentCount = (int)stream.ReceiveNext();
			for(int b=0;b<CurrentCount;b++){
				int ReceivedViewID=(int)stream.ReceiveNext();
				// Every incoming ID is still read when this client has fewer slots, so the stream
				// stays aligned with the sender.
				if(b>=BotRespawnItems.Count){
					continue;
				}
				BotRespawnItems[b].ViewID=ReceivedViewID;
				// A slot is rebound only when it is empty or holds a unit with a different view. A
				// unit that is found gets its respawn timer reset and a reference back to its
				// slot.
				if ((BotRespawnItems[b].ActiveUnit==null) || (BotRespawnItems[b].ViewID != BotRespawnItems[b].ActiveUnit.gameObject.GetPhotonView().viewID)){
					BotRespawnItems[b].ActiveUnit=PhotonView.Find(BotRespawnItems[b].ViewID)==null?null:PhotonView.Find(BotRespawnItems[b].ViewID).GetComponent<TankUnitAbstract>();
					if(BotRespawnItems[b].ActiveUnit!=null){
						BotRespawnItems[b].CurrentRespawnTimer=0;
						BotRespawnItems[b].ActiveUnit.BotRespawnItemRef=BotRespawnItems[b];
					}
				}
			}
		}
	}

	public override void Update () {
		base.Update ();

		if( ScoreCard.text != "[EE6666]"+RedTargets.Count+"[-] : [0066FF]"+BlueTargets.Count+"[-]"){
			ScoreCard.text = "[EE6666]"+RedTargets.Count+"[-] : [0066FF]"+BlueTargets.Count+"[-]";
		}

		int MyTeam = GlobalScript.LastTeam;
		if(MyTeam==0){
			RedTeamLabel.text=Localize.Locales["allies"]; 
			BlueTeamLabel.text=Localize.Locales["enemies"];
		}else{
			BlueTeamLabel.text=Localize.Locales["allies"]; 
			RedTeamLabel.text=Localize.Locales["enemies"];
		}

		if(photonView.isMine){
			if( (BlueTargets.Count <=1)  && !GameClosed) {
				GameClosed=true;
			}
			if( (RedTargets.Count <=1)  && !GameClosed) {
				GameClosed=true;
			}
			// A LastWinTeam of -1 means no result yet, so each round ends only once. Team 0 wins
			// when blue has no targets left; team 1 wins when red has none.
			if( (BlueTargets.Count == 0)  && (GlobalScript.LastWinTeam==-1)) {
				GlobalScript.LastWinTeam=0;
				SendResultListsAndEndRound();
			}
			if( (RedTargets.Count == 0)  && (GlobalScript.LastWinTeam==-1)) {
				GlobalScript.LastWinTeam=1;
				SendResultListsAndEndRound();
			}
		}
	}
}
