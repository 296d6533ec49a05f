/*
 * Drives the pet section of a result screen. Init stores the result data, and SetView fills in the
 * static fields or shows the no-pet text. ShowPetFrame and AnimatePetFillBar return DOTween tweens
 * for a caller to sequence. AnimatePetFillBar picks between a single fill from the previous to the
 * new experience and a chain of fills, one per gained level, each followed by a level-up effect.
 * All fill tweens share start, update and complete handlers that move and hide the glow image, and
 * every counter step rewrites the text and plays a sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PetExpView : MonoBehaviour{
    public GameObject               petFrame;
    public GameObject               petRootView;
    public GameObject               noPetText;
    public Image                    petFillBar;
    public Image                    petPortraitFrame;
    public Image                    petPortrait;
    public Image                    petStarFill;
    public Image                    petFillFx;
    public Text                     petNameText;
    public Text                     petLevelText;
    public Text                     petExpText;
    public ParticleSystem           levelupParticle;

    /// <summary>
    /// Set by Init and read by every view and animation method, so Init has to run before any of
    /// them.
    /// </summary>
    ResultData                      rData;

    public void Init(ResultData rData){
        this.rData = rData;
        // The glow stays hidden until a fill tween's start handler turns it on.
        petFillFx.gameObject.SetActive(false);
    }

    public void SetView(){
        // With no pet equipped only the root and no-pet views are toggled, and the pet fields keep
        // whatever they held.
        if(rData.isPetEquipped){
            petStarFill.fillAmount = rData.petStarProgress;
            petPortrait.sprite = rData.petIconSprite;
            petNameText.text = rData.petName;
            // Shows the level before this battle; OnPetLevelUp advances it while the animation
            // plays.
            petLevelText.text = "lv." + rData.prevPetLevel;
            // Hidden until the fill animation's first callback shows it, so the counter appears
            // only once counting starts.
            petExpText.gameObject.SetActive(false);
        }
        petRootView.SetActive(rData.isPetEquipped);
        noPetText.SetActive(!rData.isPetEquipped);
    }

    public Tween ShowPetFrame(){
        // From makes the frame grow from zero to its current scale, and the sound plays when the
        // tween starts rather than when this is called.
        return petFrame.transform.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack).OnStart(() => {
            SfxHelper.Instance.PlaySfx("resultframe-show", 1f);
        });
    }

    public Tween AnimatePetFillBar(){
        if(!rData.isPetLevelUp) return NonLevelUpAnimation();
        return LevelUpAnimation();
    }

    private Tween NonLevelUpAnimation(){
        Sequence sequence = DOTween.Sequence();

        // The float casts avoid integer division; e.g. prev 40, next 70 and requirement 100 give a
        // bar going from 0.4 to 0.7.
        float prevValue = (float)rData.prevPetExp / (float)rData.petExpReq;
        float nextValue = (float)rData.nextPetExp / (float)rData.petExpReq;
        
        int expValue = rData.prevPetExp;
        // The counter's denominator is computed from base experience and growth for the next
        // level, not taken from petExpReq.
        int expNeed = MonsterData.GetExpReqForLevel(rData.baseExp, rData.expReqUp, rData.nextPetLevel);
        int expTargetValue = rData.nextPetExp;

        petFillBar.fillAmount = prevValue;

        // At max level the bar, the counter start and the counter end are pinned to the full
        // requirement, so the text reads need/need.
        if(rData.isPetMaxLevel){
            nextValue = 1.0f;
            petFillBar.fillAmount = 1.0f;
            expValue = expNeed;
            expTargetValue = expNeed;

        }

        sequence.AppendCallback(() => {
            petExpText.gameObject.SetActive(true);
        });
        sequence.Append(petFillBar.DOFillAmount(nextValue, 0.5f)
            .SetEase(Ease.InQuad)
            .OnStart(OnPetFillStart)
            .OnUpdate(OnPetFillUpdate)
            .OnComplete(OnPetFillComplete)
        );

        // Joined to the fill so the counter and the bar run over the same 0.5 seconds; the setter
        // writes back into expValue so the getter sees each step.
        sequence.Join(DOTween.To(
            ()  => expValue,
            x   => { 
                        expValue = x;
                        OnPetFillTextUpdate(expValue, expNeed);
            },
            expTargetValue,
            0.5f
            ).SetEase(Ease.InQuad)
        );
        sequence.AppendCallback(() => {
            // Reasserts a full bar at max level after the fill completes.
            petFillBar.fillAmount = rData.isPetMaxLevel ? 1f : petFillBar.fillAmount;
        });

        return sequence;
    }


    private Tween LevelUpAnimation(){
        Sequence sequence = DOTween.Sequence();

        float prevValue = (float)rData.prevPetExp / (float)rData.petExpReq;

        // Number of level-ups, which also serves as the loop's pass counter and counts down to
        // zero for the final partial fill.
        int iterateCount = rData.nextPetLevel - rData.prevPetLevel;

        // targets[i] holds the requirement for level prevPetLevel + i; e.g. prev 3 and next 5 give
        // the requirements for levels 3, 4 and 5.
        int[] targets = new int[iterateCount + 1];
        int currentLevel = rData.prevPetLevel;

        for(int i = 0; i < targets.Length; i++){
            targets[i] = MonsterData.GetExpReqForLevel(rData.baseExp, rData.expReqUp, currentLevel + i);
        }


        // currentExp and iterator are captured by the callbacks below and change as the sequence
        // plays, not while it is built.
        int currentExp = rData.prevPetExp;
        int iterator = 0;

        petFillBar.fillAmount = prevValue;

        // Each pass appends the steps for one level; e.g. prev 3 and next 5 run passes with
        // iterateCount 2, 1 and 0: count to targets[0], count to targets[1], then the partial
        // fill.
        do{
            // nextPetLevel - iterateCount is the level this pass starts at, and once it reaches
            // the star cap no further steps are added.
            if(rData.nextPetLevel - iterateCount >= rData.petStarLevelCap){
                break;
            }else{
                
                // Runs for every level-up step except the last one.
                if(iterateCount > 1){
                    // more than 1 levelup
                    // animation for fill remaining bar and dissapears, then fillamount 0

                    sequence.AppendCallback(() => {
                        petExpText.gameObject.SetActive(true);
                    });

                    sequence.Append(petFillBar.DOFillAmount(1.0f, 0.5f)
                        .SetEase(Ease.InQuad)
                        .OnStart(OnPetFillStart)
                        .OnUpdate(OnPetFillUpdate)
                        .OnComplete(OnPetFillComplete)
                    );

                    // Closures share currentExp and iterator, so each tween reads them when it
                    // plays; the end value is read now, so it is indexed by this pass instead.
                    sequence.Join(DOTween.To(
                        ()  => currentExp,
                        x   => { 
                                    currentExp = x;
                                    OnPetFillTextUpdate(currentExp, targets[iterator]);
                        },
                        targets[targets.Length - 1 - iterateCount],
                        0.5f
                        ).SetEase(Ease.InQuad)
                    );

                    sequence.AppendCallback(() => {
                        iterator++;
                        currentLevel++;
                        // Empties the bar for the next level, or keeps it full once the cap is
                        // reached.
                        petFillBar.fillAmount = currentLevel >= rData.petStarLevelCap ? 1 : 0;
                        currentExp = 0;
                        // Shows 0 over the next level's requirement right after the advance.
                        OnPetFillTextUpdate(currentExp, targets[iterator]);
                        OnPetLevelUp(currentLevel);
                    });

                    sequence.AppendInterval(1.0f);
                    sequence.AppendCallback(() => {
                    });
                }else if(iterateCount > 0) {
                    // one time level up

                    sequence.AppendCallback(() => {
                        // Reached when iterateCount is 1, so this is the last level-up step,
                        // whether one or several levels were gained.
                        petExpText.gameObject.SetActive(true);
                    });

                    sequence.Append(petFillBar.DOFillAmount(1.0f, 0.5f)
                        .SetEase(Ease.InQuad)
                        .OnStart(OnPetFillStart)
                        .OnUpdate(OnPetFillUpdate)
                        .OnComplete(OnPetFillComplete)
                    );

                    sequence.Join(DOTween.To(
                        ()  => currentExp,
                        x   => { 
                                    currentExp = x;
                                    OnPetFillTextUpdate(currentExp, targets[iterator]);
                        },
                        targets[targets.Length - 1 - iterateCount],
                        0.5f
                        ).SetEase(Ease.InQuad)
                    );

                    sequence.AppendCallback(() => {
                        iterator++;
                        currentLevel++;
                        petFillBar.fillAmount = currentLevel >= rData.petStarLevelCap ? 1 : 0;
                        // At the cap the counter stays at the full requirement of the level just
                        // finished instead of resetting to zero.
                        currentExp = currentLevel >= rData.petStarLevelCap ? targets[iterator - 1] : 0;
                        // At the cap, the requirement of the level just finished is kept as the
                        // denominator so the text reads e.g. 500/500; otherwise it shows the
                        // following level's requirement.
                        int target = currentLevel >= rData.petStarLevelCap ? targets[iterator-1] : targets[iterator];

                        OnPetFillTextUpdate(currentExp, target);
                        OnPetLevelUp(currentLevel);
                    });

                    sequence.AppendInterval(1.0f);
                    sequence.AppendCallback(() => {
                    });
                }else{
                    // no levelup or last log after level up

                    float lastNextValue = (float)rData.nextPetExp / (float)targets[targets.Length - 1];

                    // Final pass: the bar ends at the new experience over the last target, e.g. 30
                    // of 200 gives 0.15.
                    sequence.AppendCallback(() => {
                        petExpText.gameObject.SetActive(true);
                    });

                    // The bar and the counter restart from zero at play time, after the level-up
                    // steps have left the bar emptied or full.
                    sequence.AppendCallback(() => {
                        petFillBar.fillAmount = 0.0f;
                        currentExp = 0;
                    });

                    sequence.AppendInterval(0.1f);
                    sequence.Append(petFillBar.DOFillAmount(lastNextValue, 0.5f)
                        .SetEase(Ease.InQuad)
                        .OnStart(OnPetFillStart)
                        .OnUpdate(OnPetFillUpdate)
                        .OnComplete(OnPetFillComplete)
                    );

                    sequence.Join(DOTween.To(
                        ()  => currentExp,
                        x   => { 
                                    currentExp = x;
                                    // By now iterator equals the number of level-ups played, so
                                    // this reads the last target.
                                    OnPetFillTextUpdate(currentExp, targets[iterator]);
                        },
                        rData.nextPetExp,
                        0.5f
                        ).SetEase(Ease.InQuad)
                    );

                    sequence.AppendCallback(() => {
                        // At or above the star cap the bar ends full.
                        petFillBar.fillAmount = rData.nextPetLevel >= rData.petStarLevelCap ? 1 : petFillBar.fillAmount;
                    });
                }
            } 
            iterateCount--;

        } while(iterateCount >= 0);

        return sequence;
    }

    void OnPetFillStart(){
        petFillFx.gameObject.SetActive(true);
        Vector2 fxPos = petFillFx.rectTransform.anchoredPosition;
        // Places the glow at the bar's filled width; e.g. a 300-wide bar at fill 0.5 puts it at x
        // 150.
        fxPos.x = petFillBar.rectTransform.rect.size.x * petFillBar.fillAmount;
        petFillFx.rectTransform.anchoredPosition = fxPos;
    }

    /// <summary>
    /// Runs on every tween update so the glow follows the bar's edge.
    /// </summary>
    void OnPetFillUpdate(){
        Vector2 fxPos = petFillFx.rectTransform.anchoredPosition;
        fxPos.x = petFillBar.rectTransform.rect.size.x * petFillBar.fillAmount;
        petFillFx.rectTransform.anchoredPosition = fxPos;
    }

    void OnPetFillComplete(){
        petFillFx.gameObject.SetActive(false);
    }

    void OnPetFillTextUpdate(int currentExp, int targetExp){
        // Called on every counter update, so the sound repeats each frame while counting and again
        // on each level-up reset.
        SfxHelper.Instance.PlaySfx("soul-exp", 1f);
        petExpText.text = string.Format("{0}/{1}", NumberKMBFormatter.FormatNumber(currentExp), NumberKMBFormatter.FormatNumber(targetExp));
    }

    void OnPetLevelUp(int currentLevel){
        petLevelText.text = "lv." + currentLevel;
        // Resetting the scale first makes From start at 0.9 and return to one, whatever scale an
        // earlier level-up left mid-tween.
        petPortraitFrame.GetComponent<RectTransform>().localScale = Vector3.one;
        petPortraitFrame.GetComponent<RectTransform>().DOScale(0.9f, 0.3f).From().SetEase(Ease.OutBack);
        levelupParticle.Play();
        // Plays the audio source on the particle's object alongside the burst.
        levelupParticle.GetComponent<AudioSource>().Play();
    }
}
