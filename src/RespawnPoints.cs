using UnityEngine;

/// <summary>
/// The respawn point set of a battle map, on the object tagged "Respawn"; CosmicRuler moves it to
/// the battlefield centre and FsmCampaign keeps it in GameData.respawn.
/// </summary>
public class RespawnPoints : MonoBehaviour
{
}
