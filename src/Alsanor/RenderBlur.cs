/*
 * Holds screen-effect components for cameras. RenderToCanvas copies its camera's image into a
 * RenderTexture and shows it on a Canvas quad. Before showing the quad, it pushes the tween time,
 * tint and z distance into that quad. Canvas sizes itself to fill the view and fades its material
 * in. RenderBlur and RenderOutline are independent image effects: the first downsamples and blurs
 * over several shader passes, the second runs two passes at full size.
 */
using UnityEngine;
using calmefen;

namespace Alsanor
{
	namespace Hex4
	{
		public class Canvas : MonoBehaviour 
		{
			private Camera _camera;			
			private float time = 0f;
			private float fade = 0f;
			
			public int Distance { get; set; }		
			public float TweenTime { get; set; }			
			public Color TintColor { get; set; }
			
			void Start() 
			{
				// The quad starts hidden and stays hidden until RenderToCanvas.Render activates
				// it. Each activation reaches OnEnable, which restarts the fade from zero.
				gameObject.SetActive( false );
			}
			
			void OnEnable() 
			{
				time = 0f;
				fade = 0f;
				
				_camera = GetComponentInParent( typeof( Camera ) ) as Camera;
				SetSize();
			}		
			
			void OnDisable () 
			{
				time = 0f;
				fade = 0f;
			}
			
			void SetSize() 
			{
				// In the orthographic case, the size comes from Camera.main rather than _camera.
				// Height is twice the orthographic size (size 5 gives 10), width follows the
				// screen aspect, and 1.01 adds a small overlap at the edges.
				if( _camera.orthographic == true) 
				{
					float screenHeight = Camera.main.orthographicSize * 2;
					float screenWidth = screenHeight / Screen.height * Screen.width;
					
					Vector3 localScale = transform.localScale;
					localScale.x = screenWidth * 1.01f;
					localScale.y = screenHeight * 1.01f;
					transform.localScale = localScale;
				} 
				else 
				{
					// In the perspective case, the visible height at Distance is 2 * tan(fov / 2)
					// * Distance. A 60-degree field of view at distance 4 gives about 4.62, and
					// the width is that height times the aspect.
					float halfFOV = (_camera.fieldOfView * Mathf.Deg2Rad) * 0.5f;
			        float height = 2.0f * Mathf.Tan(halfFOV) * Distance;
					transform.localScale = new Vector3(height * _camera.aspect, height, 0);
				}
			}
		
			void Update () 
			{		
				// Fade ramps from 0 toward 1 over TweenTime seconds. When the game is not playing,
				// or TweenTime is no longer than a fixed step, fade is set straight to 1.
				if(Application.isPlaying && TweenTime > Time.fixedDeltaTime && time <= TweenTime) 
				{
					time += Time.deltaTime;
					fade = time / TweenTime;
				}
				else
				{
					fade = 1;
				}
				
				// These values are written to sharedMaterial, so every renderer using that
				// material sees the same fade and tint.
				GetComponent<Renderer>().sharedMaterial.SetFloat("_fade", fade);
				GetComponent<Renderer>().sharedMaterial.SetColor("_color", TintColor);
			}
		}
		
		public class RenderBlur : MonoBehaviour
		{
			public Material _blurMaterial;
			
			public int _downsample;
			public int _blurIterations = 1;
			public float _blurSize = 2f;
			
			void Awake() 
			{
				if(_blurMaterial == null)
				{
					Debug.LogWarning("Missing Blur Material");
				}
			}
			
			void OnRenderImage (RenderTexture source, RenderTexture destination) 
			{
				// downscale is 1 / 2^_downsample. With _downsample 2 it is 0.25, and the temporary
				// textures are a quarter of the source width and height.
				float downscale = 1.0f / (1.0f * (1 << _downsample));
				
				_blurMaterial.SetVector("_Parameter", new Vector2(_blurSize * downscale, -_blurSize * downscale));
				
				int width = source.width >> _downsample;
				int height = source.height >> _downsample;
				
				RenderTexture rt1 = RenderTexture.GetTemporary(width, height, 0, source.format);
				rt1.filterMode = FilterMode.Bilinear;
				
				// Pass 0 copies the source into the smaller texture before the blur passes.
				Graphics.Blit(source, rt1, _blurMaterial, 0);
				
				// Each iteration runs pass 1 and then pass 2, with the sample offset widened by
				// the loop index. With _blurSize 2 and _downsample 1, the offsets are 1, then 2,
				// then 3. rt1 always holds the newest result, and the previous texture is released
				// as soon as it has been read.
				for(int i = 0; i < _blurIterations; i++) 
				{
					float iterationOffset = (i * 1.0f);
					_blurMaterial.SetVector("_Parameter", new Vector4(_blurSize * downscale + iterationOffset, -_blurSize * downscale - iterationOffset, 0.0f, 0.0f));
					
					RenderTexture rt2 = RenderTexture.GetTemporary(width, height, 0, source.format);
					rt2.filterMode = FilterMode.Bilinear;
					Graphics.Blit(rt1, rt2, _blurMaterial, 1);
					RenderTexture.ReleaseTemporary(rt1);
					rt1 = rt2;
					
					rt2 = RenderTexture.GetTemporary(width, height, 0, source.format);
					rt2.filterMode = FilterMode.Bilinear;
					Graphics.Blit(rt1, rt2, _blurMaterial, 2);
					RenderTexture.ReleaseTemporary(rt1);
					rt1 = rt2;
				}
				// The last rt1 is released once it has been copied to the destination.
				Graphics.Blit( rt1, destination );
				RenderTexture.ReleaseTemporary(rt1);
			}
		}
		
		public class RenderOutline : MonoBehaviour
		{
			public Material _outlineMaterial;
			
			[Range(1, 10)]
			public float _edgeSize = 2f;
			
			void Awake() 
			{
				if(_outlineMaterial == null)
				{
					Debug.LogWarning("Missing Outline Material");
				}
			}
			
			void OnRenderImage( RenderTexture source, RenderTexture destination ) 
			{
				// Pass 0 writes into a full-size temporary texture, and pass 1 reads it back and
				// writes to the destination.
				_outlineMaterial.SetFloat("edgeSize", _edgeSize);
				
				RenderTexture rt1 = RenderTexture.GetTemporary(source.width, source.height, 0, source.format);
				Graphics.Blit(source, rt1, _outlineMaterial, 0);
				Graphics.Blit(rt1, destination, _outlineMaterial, 1);
				RenderTexture.ReleaseTemporary(rt1);
			}
		}
		
		public class RenderToCanvas : MonoBehaviour
		{
			private Camera _snapshotCamera;
			public RenderTexture _renderTex;
			
			private Material _canvasMaterial;
			public GameObject _canvas;
			
			public float _tweenTime = 1f;
			public int _canvasZPosition = 4;
			
			public Color _tint = new Color(1f, 1f, 1f, 1f);
			
			void Start()
			{
				FindCamera();
			}
			
			void FindCamera () 
			{
				// The snapshot camera must sit on this same GameObject.
				_snapshotCamera = this.GetComponent ( typeof ( Camera ) ) as Camera;
			}
			
			/// <summary>
			/// Settings are pushed before the canvas is activated, so Canvas.OnEnable sizes the
			/// quad with the new Distance. If the canvas is already active, its size is not
			/// recomputed. Calling Render on the camera triggers OnRenderImage, which fills
			/// _renderTex.
			/// </summary>
			public void Render()
			{
				UpdateSettings();
				
				if(_snapshotCamera != null)
				{
					_snapshotCamera.Render();
				}
				
				if(_canvas)
				{
					_canvas.SetActive(true);
				}
			}
			
			/// <summary>
			/// Hides the canvas and frees the texture's GPU memory.
			/// </summary>
			public void Clear()
			{
				if( _canvas != null )
				{
					_canvas.SetActive( false );
				}
				
				if( _renderTex != null )
				{
					_renderTex.Release();
					_renderTex.DiscardContents();
				}
			}
			
			void OnRenderImage(RenderTexture source, RenderTexture destination)
			{
				// The texture is recreated only when it is missing or its size no longer matches
				// the camera's output.
				if(_renderTex == null || _renderTex.width != source.width || _renderTex.height != source.height)
				{
					CreateRenderTex(source.width, source.height);
				}
				
				_renderTex.DiscardContents();
				Graphics.Blit(source, _renderTex);
				
				// Renderer.material gives this renderer its own material instance, so the captured
				// image does not change other objects that share the material.
				_canvas.GetComponent<Renderer>().material.mainTexture = _renderTex;
			}
			
			void CreateRenderTex(int width, int height)
			{
				if(_renderTex) 
				{					
					_renderTex.Release();
					_renderTex.DiscardContents();
				}
				
				// The texture is created without mipmaps, with clamped edges and bilinear
				// filtering.
				_renderTex = new RenderTexture(width, height, 0);
				_renderTex.isPowerOfTwo = false;
				_renderTex.anisoLevel = 1;
				_renderTex.wrapMode = TextureWrapMode.Clamp;			
				_renderTex.filterMode = FilterMode.Bilinear;
				_renderTex.useMipMap = false;
			}

			void UpdateSettings()
			{
				// Distance is set equal to the quad's z position, so a perspective Canvas fills
				// the view exactly at the depth where it sits.
				_canvas.transform.localPosition = new Vector3(0, 0, _canvasZPosition);
				
				Canvas canvas = _canvas.GetComponent ( typeof ( Canvas ) ) as Canvas;
				canvas.TweenTime = _tweenTime;
				canvas.TintColor = _tint;
				canvas.Distance = _canvasZPosition;
			}
		}
	}
}
