/*
 * Loads the current role's model prefab from Resources and parents it under _modelParent, shifted
 * by _preloadWaitOffset while its resources preload; once preloading finishes, it moves the model
 * back and resets GameManager's makeup data. The accessors then walk fixed child paths under the
 * model to return the sprite renderers, painters and paint checkers for each makeup part. The
 * focus methods tween the model's local position and scale with DOTween, and the per-part ones
 * also grow a cover mask and then pop in its close button. The MarkDown methods write the chosen
 * indices into GameManager, and SaveModelInfo asks GameManager to save them. InitModel must run
 * first, because _model stays null until then.
 */
using UnityEngine;
using CallbackType;
using DG.Tweening;

public class Level1Model : MonoBehaviour
{
   
    public Transform _modelParent;
    
    private Transform _model;
    [Space]
    public GameObject _coverHair;
    public GameObject _coverEyeMakeup;
    public GameObject _coverBlusher;
    public GameObject _coverLip;

    /// <summary>
    /// Subtracted when the model is created and added back when preloading completes, so the net
    /// shift is zero. For example, a prefab at local (0, -1, 0) waits at (-2000, -2002, 0) and then
    /// returns to (0, -1, 0).
    /// </summary>
    private Vector3 _preloadWaitOffset = new Vector3(2000f, 2000f, 0f);

    public void InitModel()
    {
        // The path ends in the role enum's name, e.g. "Level1/Model/Ballet" for RoleType.Ballet.
        string url = string.Format("Level1/Model/{0}", GameManager.Instance.Role.ToString());
        GameObject resModel = Resources.Load<GameObject>(url);
        GameObject model = Instantiate(resModel);

        // Local values are captured before SetParent because it keeps the world position by
        // default, which changes the local values; they are reapplied relative to the new parent.
        Vector3 tempPos = model.transform.localPosition;
        Vector3 tempScale = model.transform.localScale;
        model.transform.SetParent(_modelParent);
        // Instantiate adds "(Clone)" to the name, so the prefab's own name is restored.
        model.name = resModel.name;
        model.transform.localPosition = tempPos - _preloadWaitOffset;
        model.transform.localScale = tempScale;

        _model = model.transform;

        DoPreLoad();
    }

    private void DoPreLoad()
    {
        // Without a ResPreloadManager on the model root, completion runs at once inside InitModel;
        // otherwise it waits for the manager's callback.
        ResPreloadManager preloadManager = _model.GetComponent<ResPreloadManager>();
        if (null == preloadManager)
        {
            PreLoadComplete();
        }
        else
        {
            preloadManager.StartPreload(delegate() {
                PreLoadComplete();
            });
        }
    }

    private void PreLoadComplete()
    {
        // Each call adds the offset once, which undoes the single subtraction made in InitModel.
        _model.transform.localPosition += _preloadWaitOffset;
        GameManager.Instance.ResetMakeupData();
    }

    public Transform GetModel()
    {
        return _model;
    }

    // ROLE DATA
    public SpriteRenderer GetHair()
    {
        // Transform.Find returns null for a missing child, so the next chained call throws; the
        // model prefab must contain exactly these child names.
        return _model.Find("Hair").Find("Color").Find("Base").GetComponent<SpriteRenderer>();
    }

    public RenderTexturePainter GetEyeshadowColorMainPainter()
    {
        return _model.Find("Eyeshadow").Find("Color").Find("MainPainter").GetComponent<RenderTexturePainter>();
    }

    public RenderTexturePainter GetEyeshadowColorTempPainter()
    {
        return _model.Find("Eyeshadow").Find("Color").Find("TempPainter").GetComponent<RenderTexturePainter>();
    }

    public PaintCompleteChecker GetEyeshadowColorPaintChecker()
    {
        // The checker sits on the same TempPainter object as the temp painter, so both come from
        // one lookup path.
        return _model.Find("Eyeshadow").Find("Color").Find("TempPainter").GetComponent<PaintCompleteChecker>();
    }

    public RenderTexturePainter GetEyebrowMainPainter()
    {
        return _model.Find("Eyebrow").Find("MainPainter").GetComponent<RenderTexturePainter>();
    }

    public RenderTexturePainter GetEyebrowTempPainter()
    {
        return _model.Find("Eyebrow").Find("TempPainter").GetComponent<RenderTexturePainter>();
    }

    public PaintCompleteChecker GetEyebrowPaintChecker()
    {
        return _model.Find("Eyebrow").Find("TempPainter").GetComponent<PaintCompleteChecker>();
    }

    public SpriteRenderer GetEyelash()
    {
        return _model.Find("Eyelash").Find("Pattern").GetComponent<SpriteRenderer>();
    }

    public RenderTexturePainter GetBlusherColorMainPainter()
    {
        return _model.Find("Blusher").Find("Color").Find("MainPainter").GetComponent<RenderTexturePainter>();
    }

    public RenderTexturePainter GetBlusherColorTempPainter()
    {
        return _model.Find("Blusher").Find("Color").Find("TempPainter").GetComponent<RenderTexturePainter>();
    }

    public PaintCompleteChecker GetBlusherColorPaintChecker()
    {
        return _model.Find("Blusher").Find("Color").Find("TempPainter").GetComponent<PaintCompleteChecker>();
    }

    public RenderTexturePainter GetLipColorMainPainter()
    {
        return _model.Find("Lip").Find("Color").Find("MainPainter").GetComponent<RenderTexturePainter>();
    }

    public RenderTexturePainter GetLipColorTempPainter()
    {
        return _model.Find("Lip").Find("Color").Find("TempPainter").GetComponent<RenderTexturePainter>();
    }

    public PaintCompleteChecker GetLipColorPaintChecker()
    {
        return _model.Find("Lip").Find("Color").Find("TempPainter").GetComponent<PaintCompleteChecker>();
    }


    // ANIM

    public void FocusModel()
    {
        Vector3 modelToPos;
        float modelToScale;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            modelToPos = new Vector3(0.53f, -0.94f, 0f);
            modelToScale = 0.5f;
        }
        else
        {
            modelToPos = new Vector3(0f, -0.78f, 0f);
            modelToScale = 0.5f;
        }

        // Both roles target scale 0.5, so once the model is at that scale, a repeat call returns
        // before hiding the covers or starting a tween.
        if (_model.localScale.x == modelToScale)
        {
            return;
        }

        _coverHair.SetActive(false);
        _coverEyeMakeup.SetActive(false);
        _coverBlusher.SetActive(false);
        _coverLip.SetActive(false);

        // Append followed by Join makes the move and the scale run together over the same second.
        Sequence s = DOTween.Sequence();
        s.Append(_model.DOLocalMove(modelToPos, 1f));
        s.Join(_model.DOScale(new Vector3(modelToScale, modelToScale, 1f), 1f));
    }

    void FocusModelPart(GameObject cover, Vector2 maskPos, Vector3 modelToPos, float modelToScale, Vector2 areaSize, Vector2 frameSize)
    {
        // Only the scale is compared. FocusBlusher called right after FocusEye (both scale 1)
        // therefore returns without moving the model or showing the blusher cover.
        if (_model.localScale.x == modelToScale)
        {
            return;
        }

        cover.SetActive(true);

        Transform mask = cover.transform.Find("Mask");
        RectTransform rtfMaskArea = mask.Find("Area").GetComponent<RectTransform>();
        RectTransform rtfMaskFrame = mask.Find("Frame").GetComponent<RectTransform>();
        RectTransform rtfBenchClose = cover.transform.Find("BenchClose").GetComponent<RectTransform>();
        // The close button starts hidden at zero scale and is popped in by the last step of the
        // sequence.
        rtfBenchClose.localScale = Vector3.zero;

        rtfMaskArea.anchoredPosition = maskPos;
        rtfMaskFrame.anchoredPosition = maskPos;

        // The mask area and frame start at zero size at maskPos and grow to their target sizes
        // while the model moves.
        rtfMaskArea.sizeDelta = Vector2.zero;
        rtfMaskFrame.sizeDelta = Vector2.zero;

        // Timeline: from 0 to 1 s the model move, the model scale and both mask resizes run
        // together; from 1 to 1.5 s the close button scales to 1 with an OutBack overshoot.
        Sequence s = DOTween.Sequence();
        s.Append(_model.DOLocalMove(modelToPos, 1f));
        s.Join(_model.DOScale(new Vector3(modelToScale, modelToScale, 1f), 1f));
        s.Join(rtfMaskArea.DOSizeDelta(areaSize, 1f));
        s.Join(rtfMaskFrame.DOSizeDelta(frameSize, 1f));
        s.Append(rtfBenchClose.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
    }

    public void FocusHair()
    {
        GameObject cover = _coverHair;
        Vector2 maskPos;
        Vector3 modelToPos;
        float modelToScale;
        Vector2 areaSize;
        Vector2 frameSize;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(0.64f, -1.4f, 0f);
            modelToScale = 0.48f;
            areaSize = new Vector2(500f, 620f);
            // In every focus method, the frame is 50 wider and 40 taller than the area, so it
            // shows as a border around the mask opening.
            frameSize = new Vector2(550f, 660f);
        }
        else
        {
            maskPos = new Vector2(0f, 65f);
            modelToPos = new Vector3(-0.33f, 0.34f, 0f);
            modelToScale = 0.35f;
            areaSize = new Vector2(500f, 660f);
            frameSize = new Vector2(550f, 700f);
        }

        FocusModelPart(cover, maskPos, modelToPos, modelToScale, areaSize, frameSize);
    }





    public void FocusEye()
    {
        GameObject cover = _coverEyeMakeup;
        Vector2 maskPos;
        Vector3 modelToPos;
        float modelToScale;
        Vector2 areaSize;
        Vector2 frameSize;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(0.29f, -4.03f, 0f);
            modelToScale = 1f;
            areaSize = new Vector2(500f, 300f);
            frameSize = new Vector2(550f, 340f);
        }
        else
        {
            
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(0.19f, -3.94f, 0f);
            modelToScale = 1f;
            areaSize = new Vector2(500f, 300f);
            frameSize = new Vector2(550f, 340f);
        }

        FocusModelPart(cover, maskPos, modelToPos, modelToScale, areaSize, frameSize);
    }

    public void FocusBlusher()
    {
        GameObject cover = _coverBlusher;
        Vector2 maskPos;
        Vector3 modelToPos;
        float modelToScale;
        Vector2 areaSize;
        Vector2 frameSize;


        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(0.42f, -2.35f, 0f);
            modelToScale = 1f;
            areaSize = new Vector2(500f, 260f);
            frameSize = new Vector2(550f, 300f);
        }
        else
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(-0.13f, -2.2f, 0f);
            modelToScale = 1f;
            areaSize = new Vector2(500f, 260f);
            frameSize = new Vector2(550f, 300f);
        }

        FocusModelPart(cover, maskPos, modelToPos, modelToScale, areaSize, frameSize);
    }

    public void FocusLip()
    {
        GameObject cover = _coverLip;
        Vector2 maskPos;
        Vector3 modelToPos;
        float modelToScale;
        Vector2 areaSize;
        Vector2 frameSize;

        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(-0.32f, -2.21f, 0f);
            modelToScale = 1.3f;
            areaSize = new Vector2(400f, 250f);
            frameSize = new Vector2(450f, 290f);
        }
        else
        {
            maskPos = new Vector2(0f, 93f);
            modelToPos = new Vector3(0.54f, -1.92f, 0f);
            modelToScale = 1.3f;
            areaSize = new Vector2(400f, 250f);
            frameSize = new Vector2(450f, 290f);
        }

        FocusModelPart(cover, maskPos, modelToPos, modelToScale, areaSize, frameSize);
    }


    /// <summary>
    /// These setters only change values held in GameManager; nothing is saved until SaveModelInfo
    /// calls SaveRoleData.
    /// </summary>
    public void MarkDownHairIndex(int index)
    {
        GameManager.Instance.RoleHairIndex = index;
    }

    public void MarkDownEyeshadowIndex(int index)
    {
        GameManager.Instance.RoleEyeshadowIndex = index;
    }

    public void MarkDownEyebrowIndex(int index)
    {
        GameManager.Instance.RoleEyebrowIndex = index;
    }

    public void MarkDownEyelashIndex(int index)
    {
        GameManager.Instance.RoleEyelashIndex = index;
    }

    public void MarkDownBlusherIndex(int index)
    {
        GameManager.Instance.RoleBlusherIndex = index;
    }

    public void MarkDownLipIndex(int index)
    {
        GameManager.Instance.RoleLipIndex = index;
    }

    public void SaveModelInfo()
    {
        GameManager.Instance.SaveRoleData();
    }

    void SaveTarget(Transform target, string saveName, Vector2 saveSize)
    {
    }


    public void Test()
    {
        SaveModelInfo();
    }





    
}
