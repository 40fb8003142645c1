/*
 * Keeps a UI marker on the screen edge pointing toward an off-screen object, and fades it by how
 * far that object lies outside the view. StartMove runs a coroutine that places the marker each
 * frame from dir and then calls DistDisplayCtrl, which uses itemCamPos to set visibility and fill.
 * Both fields are written from outside and read every frame. Setting isOn to false ends the loop
 * and hides the images.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconMov : MonoBehaviour
{
    public EnemyBase.ENEMYTYPE etype;
    [HideInInspector]
    public Vector2 dir;          // PlayerCtrl에서 받아오는 비행기의 방향. 
    [HideInInspector]
    public Vector2 itemCamPos;   // PlayCtrl에서 받아오는 카메라의 위치.
    [HideInInspector]
    public Image img;
    /// <summary>
    /// Optional child named Image_Fill. When present, its size replaces the icon's own size for
    /// edge clamping, and its fillAmount shows distance.
    /// </summary>
    private Image fillImg;
    [HideInInspector]
    public bool isOn;
    private float dist;             // 적기지와 플레이어 플레인 간의 거리
    private bool isDisable;

    private void OnEnable()
    {
        img = transform.GetComponent<Image>();
        if (transform.Find("Image_Fill") != null)
        {
            fillImg = transform.Find("Image_Fill").GetComponent<Image>();
        }
        // Images start hidden and are shown only by DistDisplayCtrl, once the target lies outside
        // the viewport.
        img.enabled = false;
        if (fillImg != null)
        {
            fillImg.enabled = false;
        }
    }

    /// <summary>
    /// Only EASY, MIDDLE and BASIC targets fade out with distance; every other type always stays
    /// visible.
    /// </summary>
    private void Start()
    {
        if (etype == EnemyBase.ENEMYTYPE.EASY ||
            etype == EnemyBase.ENEMYTYPE.MIDDLE ||
            etype == EnemyBase.ENEMYTYPE.BASIC)
        {
            isDisable = true;
        }
        else
        {
            isDisable = false;
        }
    }

    public void StartMove()
    {
        // A coroutine cannot start on an inactive object, so the call is skipped. Each call on an
        // active object starts another coroutine.
        if (gameObject.activeSelf)
        {
            isOn = true;
            StartCoroutine(IconMovCtrl());
        }
    }

    IEnumerator IconMovCtrl()
    {
        while (isOn)
        {
            #region 각종 변수들
            float xSize = transform.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
            float ySize = transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;

            if (fillImg != null)
            {
                xSize = fillImg.transform.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
                ySize = fillImg.transform.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
            }
            float canvasWidth = UIManager.Instance.canvasWidth;      // 일단 가로기준
            float canvasHeight = UIManager.Instance.canvasHeight;

            // These defaults pin the icon to the top-right corner, inset by half its size. With a
            // 1080 by 1920 canvas and a 100 by 100 icon that is (490, 910), which is also where
            // the icon stays if dir matches no branch below, e.g. (0.3, 0.1).
            float xPos = canvasWidth * 0.5f - xSize;
            float yPos = canvasHeight * 0.5f - ySize;
            #endregion

            // ---------------------
            if (dir.x > 0.5f)
            {

                yPos = dir.y * 2 * canvasHeight * 0.5f;
                // dir.y는 -1 ~ 1의 값이 나온다. - 에서 + 까지 가는 길이가 2이기 때문에 2를 곱해줘서 canvasHeight * 0.5f와 -canvasHeight * 0.5f를 왔다리갔다리 하는 느낌.
                // 가로 = 1 세로 = 0

            }
            else if (dir.x < -0.5f)
            {

                xPos = -(canvasWidth * 0.5f - xSize);
                yPos = dir.y * 2 * canvasHeight * 0.5f;
                // 가로 = -1 세로 = 0
            }
            // The y tests run after the x tests, so on a diagonal they overwrite xPos. For
            // example, dir (0.6, 0.8) gives yPos 1536 and xPos 648, and the clamps pull both back
            // to (490, 910).
            if (dir.y > 0.5f)
            {

                xPos = dir.x * 2 * canvasWidth * 0.5f;
                // 가로 = 0 세로 = 1
            }
            else if (dir.y < -0.22f)
            {

                xPos = dir.x * 2 * canvasWidth * 0.5f;


                // With the same canvas this gives -910 + 422.4 = -487.6, so the icon sits above
                // the lower edge rather than on it.
                yPos = -(canvasHeight * 0.5f - ySize) + (canvasHeight * 0.22f);
                // 기존식 : 캔버스 비율에 따른 비행기 아이콘 표시영역.
                // 가로 = 0 세로 = -1이지만, 비행기 처음 생성할 때, 영역을 조금 넘어가서 안보이는 문제가 발생했다.
                // 이 문제를 해결 하기 위해 (캔버스.높이*0.5f - 아이콘의 높이) 를 뺀 후, (캔버스.높이*0.22f)크기 만큼
                // 위로 올려서 화면에 보이도록했다. 
                // 0.22f는 실드 높이 정도의 비율...?
            }

            // Keeps the icon's centre at least half its size inside every canvas edge, whatever
            // the branches produced.
            if (xPos > canvasWidth * 0.5f - xSize) { xPos = canvasWidth * 0.5f - xSize; }
            if (xPos < -canvasWidth * 0.5f + xSize) { xPos = -canvasWidth * 0.5f + xSize; }
            if (yPos > canvasHeight * 0.5f - ySize) { yPos = canvasHeight * 0.5f - ySize; }
            if (yPos < -canvasHeight * 0.5f + ySize) { yPos = -canvasHeight * 0.5f + ySize; }

            transform.localPosition = new Vector2(xPos, yPos);
            yield return null;
            DistDisplayCtrl();
        }
        img.enabled = false;
        if (fillImg != null)
        {
            fillImg.enabled = false;
        }
    }

    public void DeletIcon()
    {
        gameObject.SetActive(false);
    }

    public void EnableIcon()
    {
        gameObject.SetActive(true);
    }

    private void DistDisplayCtrl()
    {
        // Does nothing while itemCamPos lies inside 0 to 1 on both axes, so the images keep their
        // last enabled state and fill.
        if (itemCamPos.x < 0 || itemCamPos.x > 1 || itemCamPos.y < 0 || itemCamPos.y > 1)
        {
            Vector2 midPos = Vector2.zero;
            float dist = 0;
            if (itemCamPos.x > 1 || itemCamPos.y > 1)
            {
                // Projects the point onto the viewport border along the line from the origin:
                // itemCamPos (2, 1) gives midPos (1, 0.5) and dist about 1.118.
                if (itemCamPos.x > itemCamPos.y)
                {
                    midPos = new Vector2(1, itemCamPos.y / itemCamPos.x);
                }
                else
                {
                    midPos = new Vector2(itemCamPos.x / itemCamPos.y, 1);
                }
                dist = Vector3.Distance(itemCamPos, midPos);
            }
            else if (itemCamPos.x < 0 || itemCamPos.y < 0)
            {
                // A point past the lower or left edge is mirrored before measuring. For example,
                // itemCamPos (0.5, -0.5) gives midPos (0.333, 1) and a dist of about 0.53 from
                // (0.5, 1.5).
                if (itemCamPos.x > itemCamPos.y)
                {
                    midPos = new Vector2((1 - itemCamPos.x) / (Mathf.Abs(itemCamPos.y) + 1), 1);
                    dist = Vector3.Distance(new Vector3(1 - itemCamPos.x, Mathf.Abs(itemCamPos.y) + 1), midPos);
                }
                else
                {
                    midPos = new Vector2(1, (1 - itemCamPos.y) / (Mathf.Abs(itemCamPos.x) + 1));
                    dist = Vector3.Distance(new Vector3(Mathf.Abs(itemCamPos.x) + 1, 1 - itemCamPos.y), midPos);
                }
            }
            // 적 기지 아이콘 거리에 따라 가시성 보정. 
            float fillAMount = (1.3f - dist) / 1.3f;
            if (isDisable)
            {   // 적기지들은 거리에 따라 가시성 보정.

                // The fading types stay visible up to a dist of 1.4, a little past the 1.3 at
                // which the fill reaches 0.
                if (dist < 1.4f)
                {
                    img.enabled = true;
                    if (fillImg != null)
                    {
                        fillImg.enabled = true;
                    }
                }
                else
                {
                    img.enabled = false;
                    if (fillImg != null)
                    {
                        fillImg.enabled = false;
                    }
                }
            }
            else // 그 외 객체들은 무조건 보이도록.
            {
                img.enabled = true;
                if (fillImg != null)
                {
                    fillImg.enabled = true;
                }
            }


            if (dist > 0.5f)
            {
                dist = 0.5f;
            }


            if (fillImg != null)
            {
                // The fill is (1.3 - dist) / 1.3, and fillAmount is clamped to 0 to 1, so a dist
                // of 1.118 gives about 0.14.
                fillImg.fillAmount = fillAMount;
            }
        }
    }
}
