/*
 * Bends a mesh so it follows a spring-jointed hook. Each frame it measures the hook's horizontal
 * gap and how far the spring is stretched past its rest distance. When either value changes, it
 * rebuilds the vertices from their stored start positions, shaped by each vertex's UV. Listeners
 * on onDistort get the same offset and push after every rebuild. Start must run before Update,
 * since it caches the mesh, the joint transforms and the start vertices.
 */
using UnityEngine;
 
public class MeshDistort : MonoBehaviour
{
	private MeshFilter _filter;
    private Mesh _mesh;
    /// <summary>
    /// Untouched copy of the vertices taken in Start. distort always begins from these, so repeated
    /// calls do not pile up.
    /// </summary>
    private Vector3[] _vertexStartPos;
    private float _offsetX;
    private float _push;
    /// <summary>
    /// Values from the last distort call. Update compares against them so an unchanged shape is not
    /// rebuilt.
    /// </summary>
    private float _updateOffsetX;
    private float _updatePush;
    public float offsetX = 0.4f;
    public float push = 0.4f;
    public int sortingOrder = 22;
    public GameObject hook;
    
    private SpringJoint2D _joint;
    private Transform _jointConnectedBody;
    private Transform _jointBody;
    private Transform _transform;
    private Vector3 _pushOffset1 = new Vector3(1.0f, 0.0f, 0);
    private Vector3 _pushOffset2 = new Vector3(0, 0.0f, 2);
    
    private Vector3 _flippedOffset = new Vector3();
    private int _vertexCount;
    
    public delegate void Distort( float offset, float push );
    
    public event Distort onDistort;
 
    public void Start ()
    {
        _filter = (MeshFilter) gameObject.GetComponent(typeof(MeshFilter));
        _mesh = _filter.mesh;
        _transform = transform;
        _filter.GetComponent<Renderer>().sortingOrder = sortingOrder;
        
        _joint = hook.GetComponent<SpringJoint2D>();
        _jointBody = _joint.transform;
        _jointConnectedBody = _joint.connectedBody.transform;
        
        // store the start vertices info
        _vertexCount = _mesh.vertexCount;

        _vertexStartPos = new Vector3[_vertexCount];
        for (int i = 0; i < _vertexCount; i++)
        {
            _vertexStartPos[i] = _mesh.vertices[i];
        }

        _mesh.vertices = _vertexStartPos;
    }
    
    
    
    /// <summary>
    /// Drops all subscribers so nothing is invoked through this component after it is destroyed.
    /// </summary>
    public void OnDestroy() {
        onDistort = null;
    }

    public void Update ()
    {
        // Snaps the joint's connected body onto this object before measuring, so the gaps below
        // are measured from it.
        _jointConnectedBody.position = _transform.position;
        _offsetX = (_jointBody.position.x - _jointConnectedBody.position.x) * offsetX;
        // Only the stretch past the joint's distance counts, scaled by push. A 1.5 vertical gap
        // with distance 1 and push 0.4 gives 0.2, and a compressed gap clamps to 0.
        _push    = (_jointBody.position.y -_jointConnectedBody.position.y - _joint.distance) * push;
        if(_push < 0) {
            _push = 0;
        }
        if(_offsetX != _updateOffsetX || _push != _updatePush) {
            distort(_offsetX, _push);
            _updateOffsetX = _offsetX;
            _updatePush    = _push;
        }
    }
 
    public void distort( float offset, float push = 0.6f )
    {
        _flippedOffset.x = offset;

        Vector3[] vertices = _mesh.vertices;
        Vector3 start;
        float uvYDistance;
		float pushOffset;
		Vector2 uv;
		float distorX;
		float distorY;
		Vector3 tempVerts = Vector3.zero;
		
        for( int i = 0; i < _vertexCount; i++ )
        {
            start = _vertexStartPos[i];
			uv = _mesh.uv[i];
			// Maps uv.x 0..1 to -1..1 and uv.y to its distance from the middle, 0..1. Their
			// product is largest in size at the corners, e.g. uv (0,1) gives -1 * 1 = -1.
			distorX = (uv.x - 0.5f) * 2.0f;
			distorY = Mathf.Abs(_mesh.uv[i].y - 0.5f) * 2f;
			uvYDistance = distorX * distorY;
			pushOffset = Penner.SineEaseIn(uvYDistance, 0f, 1f, 1f);
			// Restores the sign after easing so the left and right halves push in opposite
			// directions.
			if(uvYDistance < 0)
			{
				pushOffset *= -1.0f;
			}
			
			tempVerts.x = distorX * push;
			uvYDistance = Penner.SineEaseIn(uv.y - 1f, 0f, 1f, 1f);
			
			start += _pushOffset1 * pushOffset * push - (tempVerts + _pushOffset2 * uvYDistance) * push;
			start += _flippedOffset * uvYDistance;
			
            vertices[i] = start;
        }

        _mesh.vertices = vertices;
        
        if(onDistort != null) {
            onDistort(offset, push);
        }
    }
}
