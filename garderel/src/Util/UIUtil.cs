using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
#if UNITY_EDITOR
using UnityEditor;
#endif
using Util;
using Object = UnityEngine.Object;

public enum FactoryType
{
    None,
    Pool,
    Pregen,
}

public enum GuiMovingState
{
    Normal,
    Dragging,
    Impluse,
    Smooth,
}

public enum AnchorMask : uint {
    HLeft = 0x1,
    HCenter = 0x2,
    HRight = 0x3,
    VUp = 0x10000,
    VCenter = 0x20000,
    VDown = 0x30000,
    HMask = 0xFFFF,
    VMask= 0xFFFF0000,
}

public enum ClipState
{
    Normal,
    Impluse,
    Smooth,
}

public interface ITouchMessage
{
    void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData);

    void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData);

    void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData);

    void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData);

    void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData);

    void OnDrag(UnityEngine.EventSystems.PointerEventData eventData);

    void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData);

    void OnStationary(UnityEngine.EventSystems.PointerEventData ev);
}

namespace Util
{
    public struct TagLayers
    {
        public const int Default = 0;
        public const int TransparentFx = 1;
        public const int IgnoreRaycast = 2;
        public const int __Reserve3 = 3;
        public const int Water = 4;
        public const int UI = 5;
        public const int __Reserve6 = 6;
        public const int __Reserve7 = 7;
        public const int Attackable = 8;
        public const int Building = 9;
        public const int Terrain = 23;
        public const int Fx = 24;
        public const int Hiden = 25;
        public const int _Light1 = 26;
        public const int _Light2 = 27;
        public const int _Light3 = 28;
        public const int _Light4 = 29;
        public const int PostEffect = 30;
        public const int Recycle = 31;
    }

    public enum TimeType
    {
        Time,
        RealTime,
    }
}

public interface I3DDragListener
{
    void OnSlipping(float offset);
    void OnFocus(int index);
    void OnLoseFocus(int index);
}

public interface IActionState
{
    void Enter();
    void Leave();
    void Done();
}

public interface IFactory<TItem>
{
    void OnUnInitialize();
    void DeleteItem(TItem item);
}

public interface IPrefabFactory<TItem, TDef> : IFactory<TItem>
{
    TItem NewItem(TDef listItem);
}

//interface: 一组指定类型的元素，由ListItem组成
public interface IListItemBase<TValue> : IListItem
{
    TValue AttachValue { get; set; }
    IGuiList<TValue> ListComponent {get; set;}
}

//model: listviewItem
public interface IListItem
{
    int index { get; set; }
    IListBase ListComponent {get; set;}
}

public interface ISceneLoad
{
    void Begin(string scene, Func<GameObject, System.Collections.IEnumerator> prepare, bool autoSet, Action allDone);
    void SubLeave();
    bool IsSwitching();
    void CompleteSwitch();
}

public interface IGuiFrame
{
    bool TransparentMessage { get; }
    bool Fullscreen { get; } //全屏控件，不要输入干扰比如鼠标点击
    bool AutoRelease { get; } //当场景Unload时自动卸载控件
    FrameParam.DisplayAnim displayAnim { get; } //自动播入场动画，可以有返场动画
    bool TopMost { get; } //置顶显示
    bool FirstLevelFrame { get; } //第一级Frame，向上兼容第二级Frame
    bool hideAnimEnable { get; }
    object CarefullyInvoke(string methodName, params object[] objs);
    object GetMethod(string methodName, params System.Type[] types);
    object Invoke(object method, params object[] objs);
}

namespace garderel
{
    public interface IClickableObj
    {
        void OnClick();
    }

    public interface IGameEvent
    {
        void OnStartGame();
        void OnStopGame();
    }

    public enum EquipState 
    {
        underUse, buy, get, islock        
    }

//存储脚本参数的位置
    struct HIGHT
        {
            public const int TaskAward = 1001;
            public const int TaskNew = 1002;
            public const int AchieveAward = 2001;
            
        }


    public interface ILoadingFrame
    {
        void HideAtTime(float time);
    }

}

public enum InterpolationMode
{
    Hermite,
    Bezier,
    BSpline,
    Linear,
    CustomMatrix,
}

public enum NormalMode
{
    UseGlobalSplineNormal,
    UseNodeNormal,
    UseNodeUpVector,
}

public enum TangentMode
{
    UseNormalizedTangents,
    UseTangents,
    UseNodeForwardVector,
}

public enum RotationMode
{ 
	None,
	Node,
	Tangent,
}

public enum LayoutType
{
    None,
    Hori,
    Vert,
    Grid,
    CircleClockwise,
	HoriRight2Left,
	VertBottom2Top,
}

public enum AlignSuper
{
	None,
	AutoInterval,
	AutoSize,
}

public enum ResetType
{
	ImmedMove,
	WholeMove,
	OrderMove,
	CrossMove
}

public interface IItemSelectDisplayer
{
	void OnInitialize(IListItem it);
	void OnUnInitialize();
	void Select(bool flag);
}

internal interface ISuperDisplayImpl<TItem, TValue> where TItem : Component, IListItemBase<TValue>
{
	bool isCustom { get; }
	int column { get; }
	int row { get; }

	ISuperDisplayImpl<TItem, TValue> Attach(ISuperLogic<TItem, TValue> displayer, AlignSuper autoInterval);

	void SetValues(int column);
	void Goto(int index, bool center = false);

	RangeValue DisplayCount();
	void Layout(RectTransform rc, int index);	
}

public interface ILayout
{
	void OnLayout(RectTransform container, List<IListItem> elements);	
}

public interface IListRectable
{
	Vector2 Size(int index);
}

public interface IListRectableAttach
{
	void Attach(IListRectable rectable);
}

public interface IUIFXRender
{
	void Render(List<UIParticle> paricles, Material material);
}

public interface IInvokable
{
    object CarefullyInvoke(string methodName, params object[] objs);
    object GetMethod(string methodName, params System.Type[] types);
    object Invoke(object method, params object[] objs);
}

public interface ILSharpAPI : IInvokable
{
    object hotfixScript { get; }
    void OnInitialize(string name, BehaviorWrapper api);
    void OnUnInitialize();
    void OnShow();
    void OnHide();
}

#region tree

public interface ITreeItem<TTreeItem, TValue> where TTreeItem : ITreeItem<TTreeItem, TValue>
{
	NodeData<TValue> AttachValue { get; set; }
	ITree<TTreeItem, TValue> tree { get; set; }

	void Free();
    void Relay();
}

public interface ITree<TTreeItem, TValue> where TTreeItem : ITreeItem<TTreeItem, TValue>
{
	//向下递归，第一匹配元素
	TTreeItem Find(Predicate<TTreeItem> match);

	TTreeItem New(Transform parent);
	void Free(TTreeItem it);
    void Relay();
	void Clear();
}

#endregion

#region plugin

public interface IPluginLib
{
	void Initialize(AndroidJavaClass unityPlayer, IPluginLibMsgReceiver setMsgReceiver, bool debugMode);
	void UnInitialize();
	void Update();
}

public interface IPluginLibMsgReceiver
{
	AndroidJavaObject curActivity { get; }
	AndroidJavaObject CreateJo(string className, params KeyValuePair<string,Action<string>>[] pairs);
	void CallOnMainThread(Action function);
}

#endregion

internal enum DoorState
{
	opened,
	opening,
	closed,
	closing
}


namespace Spine
{
    using UnityEngine;
    using Spine.Unity;

    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
        PathAttachment NewPathAttachment(Skin skin, string name);
        PointAttachment NewPointAttachment(Skin skin, string name);
        ClippingAttachment NewClippingAttachment(Skin skin, string name);
    }

    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path,
        Point,
        Clipping,
    }

    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen,
    }

    public enum Format
    {
        Alpha,
        Intensity,
        LuminanceAlpha,
        RGB565,
        RGBA4444,
        RGB888,
        RGBA8888,
    }

    public interface IBoneTimeline
    {
        int BoneIndex { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; set; }
    }

    public interface ISlotTimeline
    {
        int SlotIndex { get; }
    }

    public interface IUpdatable
    {
        void Update();
    }

    public enum MixBlend
    {
        Setup,
        First,
        Replace,
        Add,
    }

    public enum MixDirection
    {
        In,
        Out,
    }

    public enum PositionMode
    {
        Fixed,
        Percent,
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale,
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent,
    }

    public enum TextureFilter
    {
        Nearest,
        Linear,
        MipMap,
        MipMapNearestNearest,
        MipMapLinearNearest,
        MipMapNearestLinear,
        MipMapLinearLinear,
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat,
    }

    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, MixBlend blend, MixDirection direction);
        int PropertyId { get; }
    }

    internal enum TimelineType
    {
        Rotate,
        Translate,
        Scale,
        Shear,
        Attachment,
        Color,
        Deform,
        Event,
        DrawOrder,
        IkConstraint,
        TransformConstraint,
        PathConstraintPosition,
        PathConstraintSpacing,
        PathConstraintMix,
        TwoColor,
    }

    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }

    //约束，就是可以插入到 AnimationState中去产生约束得一个结果
    public interface IConstraint : IUpdatable 
    {
        int Order { get; }
    }
}

namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }

    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public Vector3[] vertexBuffer;
        public Vector2[] uvBuffer;
        public Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}

namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Event e);
}
