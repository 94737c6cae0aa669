/*
 * Runs a tracing phase and then a colouring phase on UI images. SetData supplies the line and
 * colour roots, StartDrawLine queues the line items, and DrawNextLine loads one item at a time
 * into two textures: drawTexture, which is shown, and targetTexture, which holds the pixels left
 * to reveal or the mask that may be painted. Pointer events stamp a round brush through
 * CheckPoint, and a quadratic Bezier fills the gaps between drag events; SetPixelColor writes each
 * brush pixel. A repeating CheckDrawLine ends each line at 99% coverage and then moves to the next
 * line, to StartDrawColor, or to the finish button. DrawNextColor steps through the colour regions
 * and copies each painted region into its paired action image.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Implements the three EventSystems pointer interfaces, so drag and press events arrive only when
/// an EventSystem raycast hits this object.
/// </summary>
public class DrawComponent : MonoBehaviour,IDragHandler,IPointerDownHandler,IPointerUpHandler {

	/// <summary>
	/// DrawLine reveals targetTexture's pixels along the stroke; DrawColor paints selectColor
	/// inside a region mask. The state decides what CheckPoint and SetPixelColor do.
	/// </summary>
	enum DrawState {
		DrawLine = 0,
		DrawColor = 1,
	}
	[SerializeField]
	private DrawState drawState;
	/// <summary>
	/// Set by the first accepted brush stamp of an item so that the per-item setup in CheckPoint
	/// runs once; DrawNextLine and DrawNextColor clear it again.
	/// </summary>
	[SerializeField]
	private bool isStartDraw;
	/// <summary>
	/// Once true, CheckPoint ignores all input until the next item is loaded.
	/// </summary>
	[SerializeField]
	private bool isFinishDraw;

	[SerializeField]
	private RawImage drawImage;
	private GameObject lineRootObject;
	/// <summary>
	/// Line items still to trace, with the head being the current one.
	/// </summary>
	private List<GameObject> lineArray;
	private GameObject colorRootObject;
	/// <summary>
	/// drawArray and actionArray are parallel queues: entry i of one is paired with entry i of the
	/// other, and both are popped together.
	/// </summary>
	private List<GameObject> drawArray;
	private List<GameObject> actionArray;
	/// <summary>
	/// In the line phase this holds the pixels not yet revealed, each cleared as it is traced; in
	/// the colour phase it is the region's shape, used as a mask wherever alpha is above 0.3.
	/// </summary>
	private Texture2D targetTexture;
	/// <summary>
	/// The working copy assigned to drawImage. Brush strokes write here, and it is what the player
	/// sees.
	/// </summary>
	private Texture2D drawTexture;
	private int mWidth;
	private int mHeight;
	/// <summary>
	/// maxCount is the number of pixels available to reveal and colorCount the number revealed so
	/// far; their ratio drives CheckDrawLine.
	/// </summary>
	private int maxCount;
	private int colorCount;
	/// <summary>
	/// The sibling index the current colour region had before DrawNextColor raised it; it is
	/// restored once the region is finished.
	/// </summary>
	private int drawIndex;
	private int brushSize = 20;
	[SerializeField]
	private Color selectColor = Color.clear;

	//是否达到连接两点的距离
	private float radius = 12;
	private float distance = 1;//线性插补的距离
	/// <summary>
	/// twoPoints stays false until a drag has recorded lastPos. lastPos is the start of the next
	/// curve and penultPos its control point.
	/// </summary>
	private bool twoPoints = false;
	private Vector2 lastPos;
	private Vector2 penultPos;

	/// <summary>
	/// Must run before StartDrawLine. The colour root stays hidden until the line phase ends;
	/// without a colour root the exercise ends after the lines.
	/// </summary>
	public void SetData(GameObject lineObj,GameObject colorObj) {
		lineRootObject = lineObj;
		colorRootObject = colorObj;
		if(colorRootObject)
			colorRootObject.SetActive(false);
	}

	/// <summary>
	/// A root that carries its own RawImage is the single line item; otherwise every child not
	/// named "zhiwen" is one item, hidden until DrawNextLine shows it.
	/// </summary>
	public void StartDrawLine() {
		drawState = DrawState.DrawLine;
		if(lineRootObject) {
			lineRootObject.SetActive(true);
			lineArray = new List<GameObject>();
			if(!lineRootObject.GetComponent<RawImage>()) {
				for(int i=0;i<lineRootObject.transform.childCount;i++) {
					Transform child = lineRootObject.transform.GetChild(i);
					if(child.name!= "zhiwen") {
						child.gameObject.SetActive(false);
						lineArray.Add(child.gameObject);
					}
				}
			} else {
				lineRootObject.SetActive(false);
				lineArray.Add(lineRootObject);
			}
		}
		DrawNextLine();
	}

	/// <summary>
	/// Called once every line is traced. Child 0 of the colour root holds the drawable regions and
	/// child 1 the matching action images, paired by child index and kept hidden until the end;
	/// draw regions are made transparent so only the active one shows.
	/// </summary>
	void StartDrawColor() {

		drawState = DrawState.DrawColor;
		Global.GetInstance().GetDrawController().ShowDrawColor();
		if(colorRootObject != null) {
			drawArray = new List<GameObject>();
			actionArray = new List<GameObject>();
			colorRootObject.SetActive(true);
			GameObject drawParent = colorRootObject.transform.GetChild(0).gameObject;
			GameObject actionParent = colorRootObject.transform.GetChild(1).gameObject;
			actionParent.SetActive(false);
			if(!drawParent.GetComponent<RawImage>()) {
				for(int i=0;i<drawParent.transform.childCount;i++) {
					Transform child = drawParent.transform.GetChild(i);
					Transform action = actionParent.transform.GetChild(i);
					if(child.name!= "zhiwen") {
						drawArray.Add(child.gameObject);
						actionArray.Add(action.gameObject);
						// A region is either a single RawImage or a group, in which case every
						// child except "line" and "zhiwen" is made transparent.
						if(child.GetComponent<RawImage>()) {
							child.GetComponent<RawImage>().color = Color.clear;
						} else {
							for(int j=0;j<child.childCount;j++) {
								Transform subChild = child.GetChild(j);
								if(subChild.name != "line" && subChild.name!= "zhiwen") {
									subChild.GetComponent<RawImage>().color = Color.clear;
								}
							}
						}
					}
				}

			} else {
				drawParent.GetComponent<RawImage>().color = Color.clear;
				drawArray.Add(drawParent);
				actionArray.Add(actionParent);
			}
			var fingerPrint = GetComponent<FingerPrint>();
			// A FingerPrint with entries in colorOrderArray replaces the child order with its own
			// draw/action pairs.
			if(fingerPrint && fingerPrint.colorOrderArray.Count > 0) {
				drawArray.Clear();
				actionArray.Clear();
				foreach ( var order in fingerPrint.colorOrderArray) {
					drawArray.Add(order.draw);
					actionArray.Add(order.action);
				}
			}
			DrawNextColor();
		}
	}

	/// <summary>
	/// Loads the head of lineArray without removing it; SetLineWhileDrawEnd removes it after it is
	/// traced. Each item's RawImage holds the line art, and its child 0 Image supplies the
	/// background copied into targetTexture.
	/// </summary>
	void DrawNextLine() {
		if(lineArray.Count <= 0) {
			return;
		}
		Debug.Log("draw next line");
		GameObject drawParent = lineArray[0];
		drawParent.SetActive(true);
		if(!drawParent.GetComponent<RawImage>()) {
			for(int i=0;i<drawParent.transform.childCount;i++) {
				RawImage drawChild = drawParent.transform.GetChild(i).GetComponent<RawImage>();
				Image bg = drawChild.transform.GetChild(0).GetComponent<Image>();
				drawChild.gameObject.SetActive(false);
				bg.gameObject.SetActive(false);

				Texture2D bgTexture = (Texture2D)bg.mainTexture;
				Texture2D drawChildTexture = (Texture2D)drawChild.mainTexture;
				// The first child creates both textures. Later children are merged into them
				// wherever their pixels have alpha above 0.3, so the group is traced as one image
				// sized by the first child.
				if(drawImage == null) {
					drawImage = drawChild;
					drawImage.gameObject.SetActive(true);
					targetTexture = new Texture2D(bgTexture.width,bgTexture.height,TextureFormat.ARGB32,false);
					targetTexture.SetPixels(bgTexture.GetPixels());
					//第一层线稿
					drawTexture = new Texture2D(drawChildTexture.width,drawChildTexture.height,TextureFormat.ARGB32,false);
					drawTexture.SetPixels(drawChildTexture.GetPixels());
					drawImage.texture = drawTexture;
					mWidth = drawTexture.width;
					mHeight = drawTexture.height;
				} else {
					for(int j=0;j<mWidth;j++) {
						for(int k=0;k<mHeight;k++) {
							Color color = bgTexture.GetPixel(j,k);
							Color drawColor = drawChildTexture.GetPixel(j,k);
							if(color.a > 0.3f) {
								targetTexture.SetPixel(j,k,color);
							}
							if(drawColor.a > 0.3f) {
								drawTexture.SetPixel(j,k,drawColor);
							}
						}
					}
				}
			}
		} else {
			drawImage = drawParent.GetComponent<RawImage>();
			Image bg = drawParent.transform.GetChild(0).GetComponent<Image>();
			bg.gameObject.SetActive(false);
			Texture2D bgTexture = (Texture2D)bg.mainTexture;
			// An existing targetTexture is reused and overwritten, so it keeps the size it was
			// created with.
			if(!targetTexture) {
				targetTexture = new Texture2D(bgTexture.width,bgTexture.height,TextureFormat.ARGB32,false);
			}
			targetTexture.SetPixels(bgTexture.GetPixels());
			bgTexture = null;

			Texture2D drawChild = (Texture2D)drawImage.mainTexture;
			drawTexture = new Texture2D(drawChild.width,drawChild.height,TextureFormat.ARGB32,false);
			mWidth = drawTexture.width;
			mHeight = drawTexture.height;
			drawTexture.SetPixels(drawChild.GetPixels());
			drawImage.texture = drawTexture;
			drawChild = null;
		}
		// Every pixel with background alpha above 0.01 counts toward maxCount, and the line art is
		// erased everywhere else. For example, 2,500 such pixels give maxCount 2,500, and the line
		// finishes once 2,475 are revealed.
		maxCount = 0;
		colorCount = 0;
		//获取有效颜色总数
		for(int i=0;i<mWidth;i++) {
			for(int j=0;j<mHeight;j++) {
				if(targetTexture.GetPixel(i,j).a > 0.01f) {
					maxCount++;
				} else {
					drawTexture.SetPixel(i,j,Color.clear);
				}
			}
		}

		Debug.Log("solidline have colors = "+maxCount);
		drawTexture.Apply();
		// Reset so that the next stroke restarts CheckDrawLine through CheckPoint.
		isFinishDraw = false;
		isStartDraw = false;
	}

	/// <summary>
	/// Returns true when a new region is ready to paint, and false when there is no colour root or
	/// every region is done. The first call only loads a region; later calls first bake the
	/// finished region into its action image.
	/// </summary>
	public bool DrawNextColor() {
		if(colorRootObject == null) {
			return false;
		}

		//先合并之前的图片
		if(drawImage != null) {
			GameObject actionParent = actionArray[0];
			// A single action RawImage simply takes drawTexture. For a group, each child's texture
			// is copied and its pixels with alpha above 0.3 are replaced by the painted colour at
			// the same coordinates, so each child keeps its own shape.
			if(actionParent.GetComponent<RawImage>()) {
				actionParent.GetComponent<RawImage>().texture = drawTexture;
			} else {
				for(int i=0;i<actionParent.transform.childCount;i++) {
					Transform child = actionParent.transform.GetChild(i);
					if(child.name == "zhiwen")
						continue;
					if(child.name == "line")
						continue;
					RawImage rawImage = child.GetComponent<RawImage>();
					Texture2D targetColorTexture = (Texture2D)rawImage.mainTexture;
					Texture2D colorTexture = new Texture2D(targetColorTexture.width,targetColorTexture.height,TextureFormat.ARGB32,false);
					colorTexture.SetPixels(targetColorTexture.GetPixels());
					for(int j=0;j<mWidth;j++) {
						for(int k=0;k<mHeight;k++) {
							Color color = colorTexture.GetPixel(j,k);
							if(color.a > 0.3f) {
								colorTexture.SetPixel(j,k,drawTexture.GetPixel(j,k));
							}
						}
					}
					rawImage.texture = colorTexture;
					colorTexture.Apply();
				}
			}
			// Returns the finished region to its original sibling position before both queue heads
			// are dropped.
			drawArray[0].transform.SetSiblingIndex(drawIndex);
			drawImage = null;
			drawTexture = null;
			Destroy(targetTexture);
			actionArray.RemoveAt(0);
			drawArray.RemoveAt(0);
		}

		//开始绘制新的图片
		//全部绘制完成
		if(drawArray.Count == 0) {
			// Once every region is done, the action images are shown and the whole draw container
			// is destroyed.
			colorRootObject.transform.GetChild(1).gameObject.SetActive(true);
			GameObject.Destroy(colorRootObject.transform.GetChild(0).gameObject);
			return false;
		}
		GameObject drawParent = drawArray[0];
		if(!drawParent.GetComponent<RawImage>()) {
			for(int i=0;i<drawParent.transform.childCount;i++) {
				Transform child = drawParent.transform.GetChild(i);
				if(child.name == "zhiwen")
					continue;
				if(child.name == "line") {
					continue;
				}
				RawImage drawChild = child.GetComponent<RawImage>();
				Texture2D drawChildTexture = (Texture2D)drawChild.mainTexture;
				//第一层线稿
				if(drawImage == null) {
					drawImage = drawChild;
					drawImage.color = Color.white;
					drawTexture = new Texture2D(drawChildTexture.width,drawChildTexture.height,TextureFormat.ARGB32,false);
					drawTexture.SetPixels(drawChildTexture.GetPixels());
					targetTexture = new Texture2D(drawChildTexture.width,drawChildTexture.height,TextureFormat.ARGB32,false);
					targetTexture.SetPixels(drawChildTexture.GetPixels());
					mWidth = drawTexture.width;
					mHeight = drawTexture.height;
				} else {
					for(int j=0;j<mWidth;j++) {
						for(int k=0;k<mHeight;k++) {
							Color color = drawChildTexture.GetPixel(j,k);
							if(color.a > 0.3f) {
								drawTexture.SetPixel(j,k,Color.white);
								targetTexture.SetPixel(j,k,Color.white);
							}
						}
					}
				}

			}
		} else {
			drawImage = drawParent.GetComponent<RawImage>();
			drawImage.color = Color.white;
			Texture2D drawChildTexture = (Texture2D)drawImage.mainTexture;
			drawTexture = new Texture2D(drawChildTexture.width,drawChildTexture.height,TextureFormat.ARGB32,false);
			drawTexture.SetPixels(drawChildTexture.GetPixels());
			targetTexture = new Texture2D(drawChildTexture.width,drawChildTexture.height,TextureFormat.ARGB32,false);
			targetTexture.SetPixels(drawChildTexture.GetPixels());
			mWidth = drawTexture.width;
			mHeight = drawTexture.height;
		}
		drawImage.texture = drawTexture;
		drawTexture.Apply();
		//给图片添加Fade
		Fade fade = drawImage.gameObject.AddComponent<Fade>();
		if(fade) {
			fade.RunFade();
		}
		// Raises the region above its siblings while it is painted and remembers where it was.
		drawIndex = drawParent.transform.GetSiblingIndex();
		drawParent.transform.SetAsLastSibling();

		isFinishDraw = false;
		isStartDraw = false;
		return true;
	}

	/// <summary>
	/// Stamps at the press point at once and makes that point the first Bezier control point.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) {
		this.penultPos = eventData.position;
		this.CheckPoint(penultPos);
	}

	public void OnDrag(PointerEventData eventData) {
		// The first drag event, or a move of one pixel or less, only records lastPos. Otherwise
		// the new point is stamped, then the curve from lastPos to it, bent toward penultPos, is
		// stamped point by point. For example, a distance of 30 gives 2 segments and three points:
		// lastPos, the t=0.5 point and newPos. The segment count is clamped between 1 and 10.
		if(this.twoPoints && Vector2.Distance(eventData.position,this.lastPos) > this.distance) {

			Vector2 newPos = eventData.position;
			float dis = Vector2.Distance(this.lastPos,newPos);
			this.CheckPoint(eventData.position);
			int segments = (int)(dis/this.radius);
			segments = segments < 1 ? 1 : segments;
			segments = segments >= 10 ? 10 : segments;
			Vector2[] toPoints = this.Beizier(this.penultPos,this.lastPos,newPos,segments);
			foreach(var toPoint in toPoints) {
				this.CheckPoint(toPoint);
			}
			this.lastPos = newPos;
			// With two or more segments, the point just before newPos becomes the next control
			// point; with one segment, penultPos is kept.
			if(toPoints.Length > 2) {
				this.penultPos = toPoints[toPoints.Length - 2];
			}
		} else {
			this.twoPoints = true;
			this.lastPos = eventData.position;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		// Ends the stroke, so the next drag does not join the old lastPos.
		this.twoPoints = false;
	}

	/// <summary>
	/// The first accepted stamp of an item does the setup. In line mode it polls CheckDrawLine
	/// every 0.2 seconds. In colour mode it shows the finish button, stops the pulse and clears
	/// drawTexture, so painting starts blank while targetTexture keeps the mask.
	/// </summary>
	void CheckPoint(Vector3 pScreenPos) {
		if(isFinishDraw == true) {
			return;
		}
		if(drawState == DrawState.DrawColor && selectColor == Color.clear) {
			return;
		}
		if(!isStartDraw) {
			isStartDraw = true;
			switch(drawState) {
				case DrawState.DrawLine: {
						InvokeRepeating("CheckDrawLine",0,0.2f);
						break;
					}
				case DrawState.DrawColor: {
						Global.GetInstance().GetDrawController().ShowFinishButton();
						Fade fade = drawImage.GetComponent<Fade>();
						if(fade) {
							fade.StopFade();
						}
						for(int i=0;i<mWidth;i++) {
							for(int j=0;j<mHeight;j++) {
								drawTexture.SetPixel(i,j,Color.clear);
							}
						}
						break;
					}
			}

		}
		// Treats the local position on drawImage as pixels with the origin at the image centre. On
		// a 512x512 texture, the local point (10.4, -3) falls on pixel (266, 253).
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(pScreenPos);
		Vector2 pixelPos = drawImage.transform.InverseTransformPoint(worldPos);
		if(pixelPos.x > -mWidth/2 && pixelPos.x < mWidth/2 && pixelPos.y > -mHeight/2 && pixelPos.y < mHeight/2) {
			// Scans the square around the point and keeps only the cells within brushSize of the
			// unrounded point, which gives a disc.
			for(int i=(int)pixelPos.x-brushSize;i<(int)pixelPos.x+brushSize;i++) {
				for(int j=(int)pixelPos.y-brushSize;j<(int)pixelPos.y+brushSize;j++) {
					if(Mathf.Pow(i-pixelPos.x,2)+Mathf.Pow(j-pixelPos.y,2)<=Mathf.Pow(brushSize,2)) {
						// Only points on the image are drawn, so the brush never wraps to the
						// opposite edge.
						if(i + mWidth/2 >= 0) {
							if(i + mWidth/2 < mWidth) {
								if(j + mHeight/2 >= 0) {
									if(j + mHeight/2 < mHeight) {
										SetPixelColor(i + mWidth/2,j + mHeight/2);
									}
								}
							}
						}
					}
				}
			}
			// One Apply per stamp uploads all the pixels changed by that stamp.
			drawTexture.Apply();
		}
	}

	//绘制贝塞尔线段
	public Vector2[] Beizier(Vector2 start,Vector2 mid,Vector2 end,int segments) {
		//获得t值
		float t = 1f / segments;
		//创建曲线点数组
		Vector2[] points = new Vector2[segments - 1];
		//计算出每一个点
		for(int i = 0; i < points.Length; i++) {
			// The weights put mid at t=0 and end at t=1, with start as the control point. The
			// returned array is mid, then segments-1 interior points, then end: segments+1 points
			// in all.
			float tt = t * (i + 1);
			points[i] = ((1 - tt) * (1 - tt) * mid) + 2f * tt * (1 - tt) * start + tt * tt * end;

		}
		List<Vector2> result = new List<Vector2>();
		result.Add(mid);
		result.AddRange(points);
		result.Add(end);
		return result.ToArray();
	}

	/// <summary>
	/// Runs once a line reaches full coverage. It makes the traced RawImage transparent and shows
	/// its background Image instead, so the finished line displays the background art.
	/// </summary>
	void SetLineWhileDrawEnd() {
		if(drawImage != null) {
			GameObject drawParent = lineArray[0];
			if(drawParent.GetComponent<RawImage>()) {
				drawParent.GetComponent<RawImage>().color = Color.clear;
				drawParent.transform.GetChild(0).gameObject.SetActive(true);
			} else {
				for(int i=0;i<drawParent.transform.childCount;i++) {
					GameObject drawChild = drawParent.transform.GetChild(i).gameObject;
					drawChild.SetActive(true);
					drawChild.GetComponent<RawImage>().color = Color.clear;
					drawChild.transform.GetChild(0).gameObject.SetActive(true);
				}
			}
			// A FingerPrint lineOrder entry matching this item sets its final sibling index and is
			// then removed, so it applies only once.
			FingerPrint fingerPrint = GetComponent<FingerPrint>();
			if(fingerPrint) {
				for(int i=0;i<fingerPrint.lineOrderArray.Count;i++) {
					FingerPrint.LineOrder lineOrder = fingerPrint.lineOrderArray[i];
					if(drawParent.Equals(lineOrder.obj)) {
						drawParent.transform.SetSiblingIndex(lineOrder.index);
						fingerPrint.lineOrderArray.Remove(lineOrder);
						break;
					}	
				}
			}

			// Removing the head here is what lets DrawNextLine pick up the following line.
			lineArray.RemoveAt(0);
			drawImage = null;
			drawTexture = null;
			Destroy(targetTexture);
			targetTexture = null;
		}
	}

	/// <summary>
	/// Polled by InvokeRepeating, it finishes the line once colorCount/maxCount reaches 0.99. With
	/// maxCount at zero the ratio is NaN, the less-than test fails, and the line finishes at the
	/// first poll.
	/// </summary>
	public void CheckDrawLine() {
		if(isFinishDraw == true) {
			return;
		}
		if(colorCount * 1.0f/maxCount < 0.99f) {
			return;
		}
		Debug.Log("Draw Line End");
		CancelInvoke("CheckDrawLine");
		isFinishDraw = true;
		SetLineWhileDrawEnd();
		Debug.Log("draw line finished!");
		// The next step waits for ShowShine's callback; isFinishDraw blocks input in the meantime.
		Global.GetInstance().GetDrawController().ShowShine(()=>{
			if(lineArray.Count > 0) {
				DrawNextLine();
			} else {
				if(colorRootObject == null) {
					Global.GetInstance().GetDrawController().ShowFinishButton();
				} else {
					// Colour setup runs before the line root and this object's child 1 are
					// destroyed.
					StartDrawColor();
					Destroy(lineRootObject);
					Destroy(transform.GetChild(1).gameObject);
				}
			}
		});
	}

	/// <summary>
	/// Marks the colour phase finished once, cancels any repeating call of itself and shows the
	/// finish button.
	/// </summary>
	public void CheckDrawColor() {
		if(isFinishDraw == true) {
			return;
		}
		Debug.Log("Draw Color End");
		this.CancelInvoke("CheckDrawColor");
		isFinishDraw = true;
		Global.GetInstance().GetDrawController().ShowFinishButton();
	}

    /// <summary>
    /// x and y are already within the texture. In line mode, each visible target pixel is copied
    /// into drawTexture and cleared in targetTexture, so it adds to colorCount only once. In colour
    /// mode, selectColor lands only where the mask alpha is above 0.3.
    /// </summary>
    void SetPixelColor(int x,int y) {
		switch(drawState) {
			case DrawState.DrawLine: {
					if(!isFinishDraw) {
						Color targetColor = targetTexture.GetPixel(x,y);
						if(targetColor.a > 0) {
							drawTexture.SetPixel(x,y,targetColor);
							targetTexture.SetPixel(x,y,Color.clear);
							colorCount++;
						}
					}
					break;
				}
			case DrawState.DrawColor: {
					if(targetTexture.GetPixel(x,y).a > 0.3f) {
						drawTexture.SetPixel(x,y,selectColor);
					}
					break;
				}
		}
	}

	public void SetDrawColor(Color color) {
		selectColor = color;
	}

	public void FinishDraw() {
		// Destroying the component triggers OnDestroy, which frees targetTexture and drops the
		// references.
		Destroy(this);
	}
	void OnDestroy() {
		Destroy(targetTexture);
		targetTexture = null;
		drawImage = null;
		drawTexture = null;
		colorRootObject = null;
		lineRootObject = null;
		if(lineArray != null)
			lineArray.Clear();
		if(drawArray != null)
			drawArray.Clear();
		if(actionArray != null)
			actionArray.Clear();
	}
}
