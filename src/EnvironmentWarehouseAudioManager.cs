/*
 * On Zenject injection, posts the audio event named by type's enum value on this game object.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.Audio;

public class EnvironmentWarehouseAudioManager : MonoBehaviour
{
	[ Inject]
	protected IGlobalAudioService globalAudioService;

    public T_Env type;

    [Inject]
    void OnInjections()
    {
        globalAudioService.PlayEvent(type.ToString(), gameObject);
    }
}
