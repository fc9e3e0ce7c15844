/*
 * Shows one pipe node, chosen by name, and hides the rest, remembering the one shown. OnEnable
 * sets each node's Spine animation to loop. PlayAnimation starts a coroutine that waits playTime
 * seconds when a node is current.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 管道视图, 设置当前需要显示的物品[管道],隐藏其他管道
/// </summary>

public class PipeView : MonoBehaviour
{
    // 所有管道节点
    public GameObject[] pipeNodes;

    // 当前显示的管道
    private  GameObject currentPipeNode;
    
    // 动画播放时间
    public float playTime = 0.5f;

    private void OnEnable()
    {
        for (int i=0; i<pipeNodes.Length;i++)
        {
            // Each node needs a SkeletonAnimation that GetComponentInChildren can find, or the
            // next line throws.
            SkeletonAnimation skeleAni = pipeNodes[i].GetComponentInChildren<SkeletonAnimation>();
            skeleAni.loop = true;
        }
    }

    /// <summary>
    /// Matches names exactly. If nothing matches, every node is hidden and currentPipeNode keeps
    /// its previous value. If names repeat, all matches show and the last becomes current.
    /// </summary>
    public void SetPipe(string pipe_name)
    {               
        for (int i=0;i<pipeNodes.Length;i++)
        {
            GameObject pipeNode = pipeNodes[i];
            if (pipeNode.name == pipe_name)
            {
                pipeNode.gameObject.SetActive(true);
                currentPipeNode = pipeNode;                
            }
            else
            {
                pipeNode.gameObject.SetActive(false);                
            }

        }
    }


    IEnumerator PlayCoroutine()
    {
    
        if (currentPipeNode!=null)
        {
            SkeletonAnimation spineAni = currentPipeNode.GetComponentInChildren<SkeletonAnimation>();
            yield return new WaitForSeconds(playTime);
        }
    }

    public void  PlayAnimation()
    {
        StartCoroutine(PlayCoroutine());
    }


}
