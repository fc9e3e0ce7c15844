/*
 * Runs the pre-level presentation. The view shows the level's objectives and any start items the
 * player selected, then closes itself. Opening or resuming reads the initial objective progress,
 * builds the objective icons and starts two coroutines that run side by side. PlayAnimation lays
 * out the sorted start-item icons, plays one spine effect and flies each icon to a HUD element to
 * apply its effect. MoveToTaget waits, hides the spine container, sends the objective icons to the
 * positions passed in the open argument and closes the view. Both read the shared
 * GameMediator_UGUI.selectedStartItemID list, and each appends a progress marker to
 * showLevelTargetAndItemTrack.
 */
using DG.Tweening;
using Entitas;
using calmefen;
using calmefen.Base;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

/// <summary>
/// UI component driven by UIManager through its OnUI* callbacks.
/// </summary>
public class ShowLevelTarget_UGUI : MonoBehaviour
{
    /// <summary>
    /// 关卡条件prefab
    /// </summary>
    public LevelConditions levelCondition;

    /// <summary>
    /// peppeformerance 右边的动画
    /// </summary>
    public GameObject animatorObj;
    /// <summary>
    /// peppeformerance 头顶的位置
    /// </summary>
    public GameObject targetObj;
    /// <summary>
    /// 头顶的文本
    /// </summary>
    public Text target_txt;
    /// <summary>
    /// 头顶下面的文本
    /// </summary>
    public Text item_txt;
    /// <summary>
    /// peppeformerance下面的rect
    /// </summary>
    public GameObject itemObj;
    /// <summary>
    /// item图片父节点
    /// </summary>
    public GridLayoutGroup gridTransform;
    /// <summary>
    /// 军队图片
    /// </summary>
    public GameObject itemModel;
    public GameObject eventItemModel;
    /// <summary>
    /// 特效容器
    /// </summary>
    public Transform effectContainer;
    /// <summary>
    /// item图片动画容器
    /// </summary>
    public RectTransform itemFlyAnimationContainer;

    /// <summary>
    /// spine动画容器
    /// </summary>
    public RectTransform itemShowAnimationContainer;
    /// <summary>
    /// 移动速度
    /// </summary>
    private float moveSpeed = 10f;

    /// <summary>
    /// 关卡条件目标位置列表
    /// </summary>
    private List<Transform> _targetPosTrList;

    /// <summary>
    /// 关卡条件移动列表
    /// </summary>
    private List<MoveDate> _moveList = new List<MoveDate>();

    /// <summary>
    /// Holds one objective icon's transform, its destination and a callback. It also keeps a speed
    /// and a direction that is fixed once at construction.
    /// </summary>
    private class MoveDate
    {
        public Transform tr;
        /// <summary>
        /// 目标位置
        /// </summary>
        public Vector3 tagetPos;
        /// <summary>
        /// 回调
        /// </summary>
        public Action<Transform> call;
        private float _speed;
        private float _eqDis = 0.1f;
        //方向
        private Vector3 dir = Vector3.zero;

        /// <summary>
        /// The speed is passed by ref but stored in a float field, so later changes to moveSpeed do
        /// not reach an existing instance.
        /// </summary>
        public MoveDate(Transform tr_, Vector3 pos_, Action<Transform> call_, ref float speed_)
        {
            tr = tr_;
            tagetPos = pos_;
            call = call_;
            _speed = speed_;
            // The direction comes from the position at construction time; if the icon already sits
            // on pos_, normalizing the zero vector gives Vector3.zero.
            dir = (pos_ - tr.position).normalized;
        }

        /// <summary>
        /// 移动，如果到达目标返回false ，否则返回true
        /// </summary>
        /// <returns></returns>
        public bool Move()
        {
            // Moves by speed × deltaTime per call until within _eqDis (0.1) of the target; with
            // speed 10 at 60 fps that is about 0.17 units per frame.
            if (Vector3.Distance(tr.position, tagetPos) > _eqDis)
            {
                tr.position += dir * _speed * Time.deltaTime;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移动到目标点
        /// </summary>
        /// <returns></returns>
        public IEnumerator MoveToTarget()
        {
            // Tweens over 0.45 s and waits the same time, so the fly clip starts only after
            // arrival; the icon must carry an Animation component holding that clip.
            float flyTime = 0.45f;
            this.tr.gameObject.MoveTo(tagetPos, flyTime, true);
            yield return new WaitForSeconds(flyTime);
            tr.GetComponent<Animation>().Play("pre_level_condition_fly");
        }
    }

    /// <summary>
    /// Runs before open: hides animatorObj until MoveToTaget shows it, fills the two localized
    /// headings and records marker 2.
    /// </summary>
    public void OnUIInit(BaseEventArg arg)
    {
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(2);
        animatorObj.SetActive(false);
        target_txt.text = "clear_condition".LocalizationGettext();
        item_txt.text = "ready_item_in".LocalizationGettext();
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        InitDate(arg);
    }

    public void OnUIHide(BaseEventArg arg)
    {
        this.animatorObj.SetActive(false);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        InitDate(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {

    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="arg"></param>
    private void InitDate(BaseEventArg arg)
    {
        // Direct cast, so any other argument type throws InvalidCastException.
        var viewArg = (UIViewArgs.OpenShowLevelTargetViewArg)arg;
        // While the LevelMoveUp activity is open, item 9 is forced into the selection; the
        // Contains check keeps a resume from adding it twice, and the extra entry changes the item
        // counts used later.
        if (ModelInstance.Instance.activityConfigService.IsOpenedActivity(ActivityType.LevelMoveUp))
        {
            if (!GameMediator_UGUI.Instance.selectedStartItemID.Contains(9))
            {
                GameMediator_UGUI.Instance.selectedStartItemID.Add(9);
            }
        }
        // Indexed in step with the objective icons in MoveToTaget, so it needs at least as many
        // entries as levelCondition returns.
        this._targetPosTrList = viewArg.tagetPostList;

        // This starts MoveToTaget; PlayAnimation starts right after and both then run
        // concurrently.
        this.RefshPassLevelCondition();
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(3);
        StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// 刷新关卡数据
    /// </summary>
    private void RefshPassLevelCondition()
    {
        var subLevelTargetList = LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
        this.MakeTagetIcoText(subLevelTargetList);
    }

    /// <summary>
    /// 生成关卡条件和ico
    /// </summary>
    /// <param name="conditions"></param>
    private void MakeTagetIcoText(IList<ObjectiveProgress> conditions)
    {
        //生成对象
        levelCondition.SetShowTargetData(conditions);
        //获取目标
        List<ListView> listTargets = levelCondition.GetShowTarget();
        // The coroutine is owned by this component, so it runs alongside PlayAnimation rather than
        // after it.
        StartCoroutine(MoveToTaget(listTargets));
    }

    /// <summary>
    /// Objective timeline: after 0.2 s animatorObj appears; the spine container is hidden at 4.2 s
    /// if exactly one item is selected, otherwise at 2.2 s. The icons then fly, and the view closes
    /// about 5 s later.
    /// </summary>
    private IEnumerator MoveToTaget(List<ListView> listTargets)
    {
        yield return new WaitForSeconds(0.2f);
        animatorObj.SetActive(true);
        
        if (GameMediator_UGUI.Instance.selectedStartItemID.Count == 1)
            yield return new WaitForSeconds(4f);
        else
            yield return new WaitForSeconds(2f);
        this.itemShowAnimationContainer.gameObject.SetActive(false);

        yield return null;
        for (int i = 0; i < listTargets.Count; i++)
        {
            // InverseTransformDirection applies only the icon's rotation and scale, not its
            // translation, to the target's world position before it becomes the MoveTo
            // destination.
            Vector3 pos = listTargets[i].transform.InverseTransformDirection(_targetPosTrList[i].position);
            _moveList.Add(new MoveDate(listTargets[i].transform, pos, CompleteMoveCall, ref moveSpeed));
        }
        // Every move starts at once; the list can be cleared right away because each running
        // coroutine keeps its own MoveDate.
        for (int i = 0; i < _moveList.Count; i++)
        {
            StartCoroutine(_moveList[i].MoveToTarget());
        }
        _moveList.Clear();
        yield return new WaitForSeconds(5f);
        // With no start items, nothing else sends LevelTargetFlyComplteArg, so it is raised here
        // for the skill view; otherwise PlayItemFlyAnimation sends it.
        if (GameMediator_UGUI.Instance.selectedStartItemID.Count <= 0)
        {
            GameSkillView_UGUI _gameSkillView = UIManager.GetUIComponent<GameSkillView_UGUI>();
            if (_gameSkillView != null)
            {
                GameObject _skillObj = _gameSkillView.gameObject;
                EventManager.InvokeEvent(this, new UIEventArgs.LevelTargetFlyComplteArg()
                {
                    viewName = "GameSkillView_UGUI",
                    eventName = "gameskill",
                    gameObj = _skillObj
                });
            }
           
        }

        UIManager.CloseUI<ShowLevelTarget_UGUI>();
    }

    private void CompleteMoveCall(Transform tr)
    {
        tr.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {

        // Drops every event registration tied to this GameObject.
        EventManager.RemoveAllEvent(gameObject);
    }
    #region item 演出

    /// <summary>
    /// Item timeline: shows the item row if any item is selected and lays out the headings. It
    /// builds one icon per item, plays the spine effect to completion, then flies the icons.
    /// </summary>
    public IEnumerator PlayAnimation()
    {
        // The error is only logged; the container is activated just below either way.
        if (!this.itemShowAnimationContainer.gameObject.activeInHierarchy)
        {
            Debug.LogError("itemShowAnimationContainer active is false");
        }
        GameMediator_UGUI.Instance.showLevelTargetAndItemTrack.Add(4);
        this.itemShowAnimationContainer.gameObject.SetActive(true);
        var itemIDs = GameMediator_UGUI.Instance.selectedStartItemID;
        var isShow = itemIDs.Count > 0 ? true : false;
        this.itemObj.gameObject.SetActive(isShow);
        // With items, the headings move up (600 and 400) to leave room for the item row; without
        // them they sit near the centre (100 and -100).
        if (isShow)
        {
            targetObj.transform.localPosition = new Vector3(0f, 600f, 0f);
            animatorObj.transform.localPosition = new Vector3(0f, 400f, 0f);
        }
        else
        {
            targetObj.transform.localPosition = new Vector3(0f, 100f, 0f);
            animatorObj.transform.localPosition = new Vector3(0f, -100f, 0f);
        }

        if (itemIDs.Count > 0)
        {
            ModelInstance.Instance.audioService.Play(AudioId.PreGame, 0.26f, true);
            //演出这些道具
            List<Image> itemIcons = new List<Image>();
            // Sorts the shared list in place, so icon order and itemIDs[0] below follow ascending
            // ID.
            itemIDs.Sort((left, right) => { return left.CompareTo(right); });
            //生成道具图片
            for (int i = 0; i < itemIDs.Count; i++)
            {
                IItem itemConf = ModelInstance.Instance.itemConfig.GetItemByID(itemIDs[i]);
                Image itemImg = null;
                // Activity pre-start items use the event template so a value label can be filled
                // in.
                if (itemConf.propType == PropType.ActivityPreStart)
                {
                    itemImg = GameObject.Instantiate(this.eventItemModel).GetComponent<Image>();

                    SetActivityItemEffect(itemImg.gameObject, itemConf);
                }
                else
                {
                    itemImg = GameObject.Instantiate(this.itemModel).GetComponent<Image>();
                }
                itemImg.gameObject.SetActive(true);
                itemImg.gameObject.ChangeParentLocalPosition(itemModel.transform.parent.gameObject);
                var itemSprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + itemConf.item_icon);
                itemImg.sprite = itemSprite;

                // The GameObject name carries item_icon because PlayItemFlyAnimation looks up each
                // icon's fly behaviour by this name.
                itemImg.transform.name = itemConf.item_icon;
                itemIcons.Add(itemImg);
                itemImg.gameObject.SetActive(true);
            }
            float cellWidth = 200f;
            float yy = gridTransform.transform.localPosition.y;
            // Shifts the grid left by half the row width to centre it; for 3 items x = -(2 × 200)
            // / 2 = -200.
            gridTransform.transform.localPosition = new Vector3(-(itemIDs.Count - 1) * cellWidth / 2, yy, 0);
            IItem itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(itemIDs[0]);
            this.gridTransform.enabled = true;

            // More than one item plays the composite effect, one item plays its own effect; the
            // flights begin only after the spine wait ends.
            yield return StartCoroutine(PlayItemSpineAnimation(itemIDs.Count > 1 ? ItemConstants.ITEM_EFFECT_ID.CompositeItems : itemConfig.effect_id));
            yield return StartCoroutine(PlayItemFlyAnimation(itemIcons));


        }
    }

    /// <summary>
    /// Only ActivityAddStep is handled: it writes levelMoveUpNum into the child named "Value". A
    /// missing child or any other effect id is logged, and the icon stays as instantiated.
    /// </summary>
    private void SetActivityItemEffect(GameObject item, IItem itemInfo)
    {
        switch (itemInfo.effect_id)
        {
            case ItemConstants.ITEM_EFFECT_ID.ActivityAddStep:
                {
                    var valueObjectTrans = item.transform.Find("Value");
                    if (null == valueObjectTrans)
                    {
                        Log.Error("ShowLevelTarget SetActivityItemEffect error: missing 'Value'");
                        break;
                    }
                    var textComp = valueObjectTrans.GetComponent<Text>();
                    if (null != textComp)
                    {
                        textComp.text = ModelInstance.Instance.activityConfigService.levelMoveUpNum.ToString();
                    }
                }
                break;
            default:
                Log.Error("ShowLevelTarget SetActivityItemEffect error: unsupport type=" + itemInfo.effect_id);
                break;
        }
    }

    /// <summary>
    /// 生成item播放spine 动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayItemSpineAnimation(ItemConstants.ITEM_EFFECT_ID effectID)
    {
        // The dictionary indexer throws KeyNotFoundException for an effect id with no prefab
        // entry.
        string effectPrefab = ItemConstants.ItemEffectPrefabMap[effectID];
        GameObject effect = ResourcesEx.LoadResourcesOrLocal<GameObject>(effectPrefab);
        GameObject instance = GameObject.Instantiate(effect);
        instance.transform.SetParent(effectContainer);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.SetActive(true);
        SkeletonGraphic spineAnimation = instance.GetComponent<SkeletonGraphic>();
        // Polls once per frame until the SkeletonGraphic has built its AnimationState, since
        // playing before that is not possible.
        while (spineAnimation.AnimationState == null)
        {
            yield return null;
        }
        // Plays the starting animation once. The waits that follow are fixed lengths, 2.8 s for
        // the composite effect and 4.5 s otherwise, and do not track the track entry.
        var entry = GlobalGameFunction.PlaySpineAnimationSafe(spineAnimation, spineAnimation.startingAnimation, false);
        if (effectID == ItemConstants.ITEM_EFFECT_ID.CompositeItems)
        {
            yield return new WaitForSeconds(2.8f);
        }
        else
        {
            yield return new WaitForSeconds(4.5f);
        }
    }

    /// <summary>
    /// 播放生成的道具图片飞动效果
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayItemFlyAnimation(List<Image> itemIcons)
    {
        //标记使用的道具
        for (int i = 0; i < itemIcons.Count; i++)
        {
            Image itemImg = itemIcons[i];
            // Moving the icons under the fly container takes them out of the grid; the frame yield
            // lets them settle before tweening starts.
            itemImg.rectTransform.SetParent(itemFlyAnimationContainer);
        }
        yield return null;

        //道具最大飞入时间
        float flyTime = 0.6f;

        //道具飞入
        for (int i = 0; i < itemIcons.Count; i++)
        {
            Image itemImg = itemIcons[i];
            string typeNameTmp = itemImg.transform.name;
            // Resolves the behaviour from the icon name set in PlayAnimation; an unmapped name
            // throws KeyNotFoundException.
            ItemConstants.ITEM_EFFECT_ID itemEffectID = ItemConstants.ItemImageFlyAniamtionMap[typeNameTmp];

            // Icons fly one after another. Each case tweens for 0.6 s, waits, hides the icon and
            // then applies the item, so 3 icons take about 1.8 s.
            switch (itemEffectID)
            {
                case ItemConstants.ITEM_EFFECT_ID.AddStep:
                    {
                        var _gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>();
                        Transform movesTarget = _gameHudView.movesView;
                        itemImg.rectTransform.DOMove(movesTarget.position, flyTime);

                        yield return new WaitForSeconds(flyTime);
                        itemImg.gameObject.SetActive(false);

                        GameMediator_UGUI.Instance.GetStartItemEffect_AddStep();
                    }
                    break;
                case ItemConstants.ITEM_EFFECT_ID.ActivityAddStep:
                    {
                        var _gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>();
                        Transform movesTarget = _gameHudView.movesView;
                        itemImg.rectTransform.DOMove(movesTarget.position, flyTime);

                        yield return new WaitForSeconds(flyTime);
                        itemImg.gameObject.SetActive(false);

                        GameMediator_UGUI.Instance.CheckMoveUpActivity();
                    }
                    break;
                case ItemConstants.ITEM_EFFECT_ID.AddScore:
                    {
                        var _gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>();
                        Transform scoreTarge = _gameHudView.scoreView;
                        itemImg.rectTransform.DOMove(scoreTarge.position, flyTime);
                        yield return new WaitForSeconds(flyTime);

                        itemImg.gameObject.SetActive(false);
                        // Applies the score item with 100 as its argument and broadcasts the
                        // returned bonus as SetScoreBuffArg.
                        int scoreUp = GameMediator_UGUI.Instance.GetStartItemEffect_AddScore(100);
                        UIEventArgs.SetScoreBuffArg args = new UIEventArgs.SetScoreBuffArg();
                        args.scoreUp = scoreUp;
                        EventManager.InvokeEvent(this, args);
                    }
                    break;
                case ItemConstants.ITEM_EFFECT_ID.ChargeSkill:
                    {
                        var _gameSkillView = UIManager.GetUIComponent<GameSkillView_UGUI>();
                        Transform chargeSkillTarget = _gameSkillView.skillObj.transform;
                        itemImg.rectTransform.DOMove(chargeSkillTarget.position, flyTime);
                        yield return new WaitForSeconds(flyTime);

                        itemImg.gameObject.SetActive(false);
                        GameMediator_UGUI.Instance.GetStartItemEffect_ChargeSkillPercent();
                    }
                    break;
                case ItemConstants.ITEM_EFFECT_ID.RandomBomb:
                    {
                        // Picks one random board entity on the Items layer. Its world position
                        // goes through the main camera to screen space, then back to world through
                        // the first camera tagged "UICamera". Only the first key is used.
                        Dictionary<int, Entity> items = GameMediator_UGUI.Instance.board.FindRandomItemWithComponent(LayerId.Items, 1);
                        Vector3 targetWorldPosition = Vector3.zero;
                        int targetIndex = 0;
                        Entity targetItem = null;
                        // If the dictionary is empty, the icon flies to Vector3.zero and a null
                        // entity with index 0 is dispatched.
                        foreach (int key in items.Keys)
                        {
                            GameMediator_UGUI.Instance.board.GetScreenPos(key);
                            targetItem = items[key];
                            targetIndex = key;
                            var view = targetItem.GetComponent<ViewComponent>(CId.ViewComponent);

                            Vector3 _worldpos = view.view.GetWorldPosition();
                            var _originPos = Camera.main.WorldToScreenPoint(_worldpos);
                            foreach (var _camera in Camera.allCameras)
                            {
                                if (_camera.tag == "UICamera")
                                {
                                    targetWorldPosition = _camera.ScreenToWorldPoint(_originPos);
                                    break;
                                }
                            }
                            break;
                        }

                        itemImg.rectTransform.DOMove(targetWorldPosition, flyTime);
                        itemImg.rectTransform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), flyTime);
                        // The bomb string is fetched while the icon flies. It is dispatched to the
                        // chosen cell after the icon hides, with initFromLevelData false.
                        string bombStr = GameMediator_UGUI.Instance.GetStartItemEffect_RanmdomBomb();
                        yield return new WaitForSeconds(flyTime);

                        itemImg.gameObject.SetActive(false);
                        GameMediator_UGUI.Instance.initItem.Dispatch(targetItem, bombStr, targetIndex, new InitItemOptionsVO()
                        {
                            initFromLevelData = false
                        });
                    }
                    break;
                // Unknown types are logged with no wait, and the icon stays visible in the fly
                // container.
                default:
                    Log.Error("unsupport item type name=" + typeNameTmp + " effect id=" + itemEffectID);
                    break;
            }
        }
        // Raised after every icon has been processed; this is the completion path whenever start
        // items were selected.
        var _skillObj = UIManager.GetUIComponent<GameSkillView_UGUI>().gameObject;
        //设置游戏界面
        EventManager.InvokeEvent(this, new UIEventArgs.LevelTargetFlyComplteArg()
        {
            viewName = "GameSkillView_UGUI",
            eventName = "gameskill",
            gameObj = _skillObj
        });
    }
    #endregion
}
