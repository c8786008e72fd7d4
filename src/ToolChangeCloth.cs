/*
 * Sidebar tool that changes one clothing slot on a ModelHandler. A click plays the change
 * particle, with a sound only if a particle system was found and played. It then asks the model to
 * update the slot and raises OnTriggerChangeDone with the index the model reports back. Init must
 * set the model and cloth type before any click.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ToolChangeCloth : MonoBehaviour
{
    public GameObject _particleChange;
    public bool _isAutoPlayRandomVO = true;

    ModelHandler _modelHandler;
    ModelHandler.CLOTH_TYPE _clothType;

    [SerializeField]
    protected CallbackType.UnityEventI _onTriggerChangeDone = new CallbackType.UnityEventI();
    public CallbackType.UnityEventI OnTriggerChangeDone
    {
        get
        {
            return _onTriggerChangeDone;
        }
    }

    public void Init(ModelHandler modelHandler, ModelHandler.CLOTH_TYPE clothType)
    {
        _modelHandler = modelHandler;
        _clothType = clothType;
    }

    /// <summary>
    /// Returns true only when the object has a ParticleSystem or Particle2DSystem that was played;
    /// the result decides whether the shiny sound plays.
    /// </summary>
    bool PlayParticle(GameObject obj)
    {
        if (null == obj)
        {
            return false;
        }

        if (obj.GetComponent<ParticleSystem>())
        {
            obj.GetComponent<ParticleSystem>().Play();
            return true;
        }
        else if(obj.GetComponent<Particle2DSystem>())
        {
            obj.GetComponent<Particle2DSystem>().Play();
            return true;
        }

        return false;
    }

    void SelectItem(int index)
    {
        UpdateCloth(index, (doneIndex) =>
        {
            if (_isAutoPlayRandomVO)
            {
                GameManager.Instance.PlayRandomSidebarSoundEffect(-1);
            }
            OnTriggerChangeDone.Invoke(doneIndex);
        });
    }

    void SelectReset()
    {
        UpdateCloth(0, (doneIndex) =>
        {
            OnTriggerChangeDone.Invoke(doneIndex);
        });
    }

    public void OnClickSidebarItem(int index)
    {
        if (PlayParticle(_particleChange))
        {
            AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY);
        }

        // Index 0 resets the slot and, unlike other indexes, plays no random voice line.
        if (index == 0)
        {
            SelectReset();
        }
        else
        {
            SelectItem(index);
        }
    }

    public void UpdateCloth(int index, CallbackType.CallbackI callback = null)
    {
        _modelHandler.UpdateCloth(_clothType, index, callback);
    }
}
