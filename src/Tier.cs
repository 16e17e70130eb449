/// <summary>
/// Shows a stack of gift packs with title and price text. Start runs setupTransforms, collects
/// children named "gift-drop" sorted by world y from lowest to highest, and styles them by rank:
/// three packs give ratios 0, 0.5 and 1, so collider radii 0.5, 0.6 and 0.7, growing scale, colour
/// moving toward colorShadow and falling sorting order. The highest pack becomes followPack, and
/// Update keeps the texts at its height but never below their start. add restores the packs' start
/// positions and may repeat a glamour effect every 0.5 s; remove stops it, adds dust and a sound,
/// then hides. disabled turns setProduct, add and remove into no-ops.
/// </summary>
public class Tier : UnityEngine.MonoBehaviour
{
    public UnityEngine.Color colorShadow;

    public UnityEngine.Vector3 packScale = new UnityEngine.Vector3(1.4f, 1.4f, 1f);

    public bool useGlamour = true;

    private float _colliderScale = 0.2f;

    private System.Collections.Generic.List<UnityEngine.Transform> _packs;

    private UnityEngine.Transform _text1;

    private UnityEngine.Transform _text2;

    private UnityEngine.TextMesh _text1Mesh;

    private UnityEngine.TextMesh _text2Mesh;

    [UnityEngine.HideInInspector()]
    public bool disabled;

    private UnityEngine.Vector3 _text1StartPos;

    private UnityEngine.Vector3 _text2StartPos;

    private UnityEngine.Vector3 _textStartOffset;

    protected UnityEngine.Transform followPack;

    private UnityEngine.Vector3[] _packsStartPositions;

    public void Start()
    {
        this.setupTransforms();
        this._packs = this.getPacks();
        this.stylePacks();
        this.followPack = this._packs[this._packs.Count - 1];
        base.gameObject.SetActive(false);
    }

    protected virtual void setupTransforms()
    {
        this._text1 = base.transform.Find("text-1");
        this._text2 = base.transform.Find("text-2");
        this._text1StartPos = this._text1.localPosition;
        this._text2StartPos = this._text2.localPosition;
        this._text1Mesh = this._text1.gameObject.GetComponent<UnityEngine.TextMesh>();
        this._text2Mesh = this._text2.gameObject.GetComponent<UnityEngine.TextMesh>();
        this._textStartOffset = this._text2StartPos - this._text1StartPos;
    }

    public void setProduct(Product product)
    {
        if (this.disabled)
        {
            return;
        }

        if (product == null)
        {
            return;
        }

        this._text1Mesh.text = product.getTitle().ToUpper().Replace(" (DADDY LONG LEGS)", string.Empty);
        this._text2Mesh.text = product.getPrice().ToUpper();
    }

    public virtual void add()
    {
        if (this.disabled)
        {
            return;
        }

        this.resetPacks();
        this.Update();
        base.gameObject.SetActive(true);
        if (this.useGlamour)
        {
            this.InvokeRepeating("glamour", 0.5f, 0.5f);
        }
    }

    public virtual void remove()
    {
        if (this.disabled)
        {
            return;
        }

        this.CancelInvoke("glamour");
        DustManager.script.addDust(this.followPack.position, Dust.SCALE_UNWRAP, Statics.script.layerIdUI, 8, 1f);
        SoundEffects.script.play(SoundEffects.script.explosion, 0.6f, false);
        base.gameObject.SetActive(false);
    }

    public virtual void Update()
    {
        this._text1.localPosition = new UnityEngine.Vector2(this._text1.localPosition.x, UnityEngine.Mathf.Max(this._text1StartPos.y, this.followPack.localPosition.y));
        this._text2.localPosition = this._text1.localPosition + this._textStartOffset;
    }

    protected void disablePacks()
    {
        for (int i = this._packs.Count, k = 0; k < i; k++)
        {
            this._packs[k].gameObject.SetActive(false);
        }
    }

    private void glamour()
    {
        if (UnityEngine.Random.value < 0.5f)
        {
            return;
        }

        UnityEngine.Transform t = this._packs[UnityEngine.Mathf.Min(this._packs.Count - 1, UnityEngine.Mathf.FloorToInt(this._packs.Count * UnityEngine.Random.value))];
        GlamourManager.script.addGlamour(t.position, 1f, 1f, GlamourManager.script.prefabGlamour1);
    }

    private void resetPacks()
    {
        UnityEngine.Transform t = null;
        for (int i = this._packs.Count, k = 0; k < i; k++)
        {
            t = this._packs[k];
            t.localPosition = this._packsStartPositions[k];
        }
    }

    private void stylePacks()
    {
        UnityEngine.Transform t = null;
        int count = this._packs.Count;
        float ratio = 0f;
        this._packsStartPositions = new UnityEngine.Vector3[count];
        if (count <= 1)
        {
            this._packsStartPositions[0] = this._packs[0].localPosition;
            return;
        }

        for (int i = 0; i < count; i++)
        {
            ratio = 1f / (count - 1) * i;
            t = this._packs[i];
            t.gameObject.GetComponent<UnityEngine.CircleCollider2D>().radius = 0.5f + this._colliderScale * ratio;
            t.GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.Lerp(t.GetComponent<UnityEngine.Renderer>().material.color, this.colorShadow, ratio);
            t.GetComponent<UnityEngine.Renderer>().sortingOrder = 100 - i;
            t.localScale = UnityEngine.Vector3.Lerp(UnityEngine.Vector3.one, this.packScale, ratio);
            this._packsStartPositions[i] = t.localPosition;
        }
    }

    private System.Collections.Generic.List<UnityEngine.Transform> getPacks()
    {
        int childCount = base.transform.childCount;
        UnityEngine.Transform child = null;
        System.Collections.Generic.List<UnityEngine.Transform> list = new System.Collections.Generic.List<UnityEngine.Transform>();
        for (int i = 0; i < childCount; i++)
        {
            child = base.transform.GetChild(i);
            if (child.name == "gift-drop")
            {
                list.Add(child);
            }
        }

        list.Sort((UnityEngine.Transform trans1, UnityEngine.Transform trans2) => { if (trans1.position.y < trans2.position.y) { return -1; } return 1; });
        return list;
    }
}
