/*
 * Wraps a like button made of a BoxCollider and two sprite children, Normal and Liked.
 * AttachLikeIcon attaches it to a target through a HotfixItem, and Init picks which sprite shows.
 * canClick switches input on or off by enabling or disabling the collider.
 */
using Dalnoro.App.Login;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
internal class LikeIcon : IGameHotFixItemInterface
{
    public enum State
    {
        Noraml,
        Liked
    }

    private BoxCollider boxCollider;
    private UISprite normal;
    private UISprite liked;
    
    /// <summary>
    /// Both overloads add a HotfixItem named "LikeIcon", run InitAwake on it and return its panel
    /// as a LikeIcon. A null target returns null without touching anything.
    /// </summary>
    public static LikeIcon AttachLikeIcon(GameObject target)
    {
        if (target != null)
        {
            HotfixItem item = target.AddComponent<HotfixItem>();
            item.hotfixName = "LikeIcon";
            item.InitAwake();
            return item.panel as LikeIcon;
        }
        return null;
    }
    public static LikeIcon AttachLikeIcon(Transform target)
    {
        if (target != null)
        {
            HotfixItem item = target.AddComponent<HotfixItem>();
            item.hotfixName = "LikeIcon";
            item.InitAwake();
            return item.panel as LikeIcon;
        }
        return null;
    }
    /// <summary>
    /// Reads false when the object has no BoxCollider, and setting it then does nothing.
    /// </summary>
    public bool canClick
    {
        get
        {
            if (boxCollider != null)
            {
                return boxCollider.enabled;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (boxCollider != null)
            {
                boxCollider.enabled = value;
            }
        }
    }
    /// <summary>
    /// The getter uses activeInHierarchy, so it reads false whenever a parent is inactive, even
    /// after being set to true. This setter and the one for showLikedTex do nothing until Awake has
    /// found the sprites.
    /// </summary>
    public bool showNormalTex
    {
        get
        {
            if (normal == null)
            {
                return false;
            }
            else
            {
                return normal.gameObject.activeInHierarchy;
            }
        }
        set
        {
            if (normal != null)
            {
                normal.gameObject.SetActive(value);
            }
        }
    }
    public bool showLikedTex
    {
        get
        {
            if (liked == null)
            {
                return false;
            }
            else
            {
                return liked.gameObject.activeInHierarchy;
            }
        }
        set
        {
            if (liked != null)
            {
                liked.gameObject.SetActive(value);
            }
        }
    }
    public override void Awake()
    {
        // Awake needs Normal and Liked children; without them the GetComponent call on the null
        // Find result throws.
        boxCollider = transform.GetComponent<BoxCollider>();
        normal = transform.Find("Normal").GetComponent<UISprite>();
        liked = transform.Find("Liked").GetComponent<UISprite>();
    }

    public void Init(State state)
    {
        // Each state shows exactly one sprite. A value outside the enum leaves both sprites as
        // they were.
        switch (state)
        {
            case State.Noraml:
                showNormalTex = true;
                showLikedTex = false;
                break;
            case State.Liked:
                showNormalTex = false;
                showLikedTex = true;
                break;
        }
    }

    public override void OnDestory()
    {
    }

    public override void OnDisable()
    {
    }

    public override void OnEnable()
    {
    }

    public override void Start()
    {
    }
}
}
