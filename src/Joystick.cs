/*
 * Floating on-screen joystick: the first touch moves the outer circle under the finger, dragging
 * moves the handle up to radius, and releasing lets it slide back. LateUpdate reads touch phases
 * and converts screen pixels to canvas units; FixedUpdate positions the handle and derives
 * Coordinates, which LateUpdate turns into planeDir on the XZ plane. Releasing a touch turns time
 * slow on, at most once per 1.5 s, and the next touch turns it off. StartJoystick hides the images
 * and ignores input for 1.5 s first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*****************************
* 게임중에 나오는 조이스틱
* Detail : 조이스틱 생성 및 초기화 등
* ***************************/
[RequireComponent(typeof(RectTransform))]
public class Joystick : MonoBehaviour
{
    public float returnSpeed = 30.0f;
    /// <summary>
    /// Largest handle distance in local units; Coordinates is divided by it, so its length never
    /// exceeds 1.
    /// </summary>
    public float radius = 40.0f;

    private bool touchStart = false;
    private Vector2 pointA;
    private Vector2 pointB;

    public Vector2 Coordinates;

    public RectTransform handle;
    public RectTransform outerCircle;

    private float currCoolTime;
    /// <summary>
    /// Seconds that must pass after the last slow before a release slows time again.
    /// </summary>
    private float coolTime = 1.5f;

    public Vector3 planeDir;

    [HideInInspector]
    public bool isJoystick = false;

    public Image[] joyImgs;

    Vector3 originPos;

    private void OnEnable()
    {
        // Stored on enable so JoystickDelay can put the circle back at its laid-out spot.
        originPos = outerCircle.localPosition;
    }

    bool setPos = false;                        //딜레이 후 활성화 위치

    public void StartJoystick()
    {
        StartCoroutine(JoystickDelay());
    }

    IEnumerator JoystickDelay()
    {
        isJoystick = false;
        JoyDisplay(false);

        outerCircle.localPosition = originPos;

        yield return new WaitForSeconds(1.5f);
        isJoystick = true;

        JoyDisplay(true);
    }

    public void JoyDisplay(bool isOn)
    {
        for (int i = 0; i < joyImgs.Length; i++)
        {
            joyImgs[i].enabled = isOn;
        }
    }


    void LateUpdate()                       //am UI들을 Late으로 돌리니 되는 상황이 종종있음.
    {
        if (isJoystick && GameManager.Instance.isPause == false)
        {
            float canW = UIManager.Instance.canvasWidth;
            float canH = UIManager.Instance.canvasHeight;

            //canW / Screen.width => screnWidth * div = canW
            float widthDiv = canW / Screen.width;
            // Pixel to canvas scale: a 1080-wide canvas on a 2160-pixel screen gives 0.5, so a
            // touch at x 1620 becomes 1620*0.5 - 540 = 270 from the canvas centre.
            float heightDiv = canH / Screen.height;

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)            //최초 터치
                {
                    pointA = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                    handle.transform.localPosition = Vector3.zero;
                    outerCircle.transform.localPosition = new Vector3(pointA.x * widthDiv - (canW * 0.5f), pointA.y * heightDiv - (canH * 0.5f));
                    setPos = true;

                    GameManager.Instance.TimeSlow(false);
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved)            //이동중인 터치
                {
                    // A drag whose Began phase was not seen still places the circle once before
                    // tracking.
                    if (!setPos)
                    {
                        pointA = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                        handle.transform.localPosition = Vector3.zero;
                        outerCircle.transform.localPosition = new Vector3(pointA.x * widthDiv - (canW * 0.5f), pointA.y * heightDiv - (canH * 0.5f));
                        setPos = true;

                        GameManager.Instance.TimeSlow(false);
                    }

                    touchStart = true;
                    pointB = new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)            //종료
                {
                    touchStart = false;
                    setPos = false;
                    // Slow starts only if at least 1.5 s have passed since the last one; the
                    // counter then restarts from 0.
                    if (currCoolTime >= coolTime)
                    {
                        GameManager.Instance.TimeSlow(true);
                        currCoolTime = 0;
                    }
                }
            }
            if (currCoolTime < coolTime)
            {
                currCoolTime += Time.deltaTime;
            }
            else currCoolTime = coolTime;

            //좌표계로 이동
            planeDir = new Vector3(Coordinates.x, 0.0f, Coordinates.y).normalized;
        }

        
    }



    private void FixedUpdate()
    {
        if (touchStart)                                                     //조이스틱 영역에서만 입력을 받게끔.
        {
            Vector2 offSet = pointB - pointA;                               //포인트끼리의 벡터
            Vector2 direction = Vector2.ClampMagnitude(offSet, radius);     //반발력 벡터값을 반혀서 좌표이동간 벗어나지 않음.
            handle.transform.localPosition = new Vector2(direction.x, direction.y);
        }
        else
        {
            if (handle.anchoredPosition.magnitude > Mathf.Epsilon)
            {
                // Each step removes returnSpeed*deltaTime of the current offset, so with a 0.02 s
                // step, 30 * 0.02 takes off 60%.
                handle.anchoredPosition -= new Vector2(handle.anchoredPosition.x * returnSpeed, handle.anchoredPosition.y * returnSpeed) * Time.deltaTime;
            }
        }
        // Runs every fixed step, so Coordinates also follows the returning handle; planeDir later
        // normalises it to unit length, or zero when centred.
        Coordinates = handle.transform.localPosition / radius;
    }
}
