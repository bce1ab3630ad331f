/*
 * Keeps exactly one of the character objects active and exposes its Character_Spec to the other
 * mech components. Cycling or picking by index both go through InitCharacter. That method also
 * refills the controller's ammo. On the owning client it sends the chosen index as a buffered RPC,
 * so remote copies and later joiners apply the same choice.
 */
using UnityEngine;
using Photon;

public class MechCharacterStats : PunBehaviour
{
    public GameObject[] characters;
    public int characterIndex;
    public Character_Spec characterSpec;
    Player_SyncHealth player_SyncHealth;
    MechPlayerController mechPlayerController;

    // Start is called before the first frame update
    void Awake()
    {
        // The player controller is optional; without it, the ammo refill and shooting reset are
        // skipped.
        if(gameObject.GetComponent<MechPlayerController>() != null){
            mechPlayerController = gameObject.GetComponent<MechPlayerController>();
        }
        player_SyncHealth = gameObject.GetComponent<Player_SyncHealth>();
        InitCharacter(characterIndex);
    }

    public void NextCharacter(){
        // Wraps around: with three characters, index 2 goes back to 0.
        if(characterIndex < characters.Length-1){
            characterIndex = characterIndex+1;
        }else{
            characterIndex = 0;
        }
        InitCharacter(characterIndex);
    }

    public void SelectCharacter(int i){
        characterIndex = i;
        InitCharacter(characterIndex);
    }

    /// <summary>
    /// This is also the RPC target. On receiving clients photonView.isMine is false, so they apply
    /// the index without sending it again, which stops the call from echoing back and forth.
    /// </summary>
    [PunRPC] void InitCharacter(int index){
        characterIndex = index;
        characterSpec = characters[characterIndex].GetComponent<Character_Spec>();
        for(int i = 0; i< characters.Length; i++){
            if(i == characterIndex){
                characters[i].SetActive(true);
            }else{
                characters[i].SetActive(false);
            }
        }
        if(mechPlayerController != null){
            mechPlayerController.ammo = characterSpec.weaponAmount;            
            // Shooting is reset only when the new spec has at least one barrel mesh.
            if(characterSpec.barrelMesh.Length > 0){
                mechPlayerController.NoShoot();
            }
        }
        if(photonView.isMine){
            photonView.RPC("InitCharacter", PhotonTargets.OthersBuffered, characterIndex);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

}
