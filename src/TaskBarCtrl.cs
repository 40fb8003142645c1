/*
 * Drives one task row in the task list: TaskManager fills in its text, new marker and progress
 * counter, then fires its Animator triggers for the slide-in, reset and check-mark states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskBarCtrl : MonoBehaviour
{
    public Text taskText;
    public Text clearValText;
    public GameObject newImg;
    Animator anim;

    public int id;


    int maxCVal;

    void Start()
    {
        anim = transform.GetComponent<Animator>();
        if (newImg != null)
            newImg.SetActive(false);
    }

    public void SetupTaskBar( int _id, string _script, bool isNew, int clearVal)
    {
        id = _id;
        taskText.text = _script;

        taskText.font = LanguageInput.Instance.setFont;


        maxCVal = clearVal;

        if (isNew)
            newImg.SetActive(true);
        else
            newImg.SetActive(false);

        // A clear value of 0 means the task has no counter, so the text is emptied; otherwise
        // progress starts at (0/N).
        if (clearVal != 0)
            clearValText.text = "(0/" + maxCVal.ToString() + ")";
        else
            clearValText.text = string.Empty;
    }

    public void BarAnim(bool isIn)
    {
        if (isIn)
            anim.SetTrigger("Tri_In");
        else
            anim.SetTrigger("Tri_Reset");
    }

    public void ClearCheck(bool isCheck)
    {
        if (isCheck)
            StartCoroutine(CheckAnimDelay());
        else
            anim.SetTrigger("Tri_CheckOut");
    }

    /// <summary>
    /// Delays the check-in trigger by 0.3 seconds, whereas unchecking fires at once.
    /// </summary>
    IEnumerator CheckAnimDelay()
    {
        yield return new WaitForSeconds(0.3f);
        anim.SetTrigger("Tri_CheckIn");
    }

    public void SetClearVal(int clearVal)
    {
        // 9999 shows FAIL instead of a count; otherwise, for example, 3 with a max of 5 shows
        // (3/5).
        if (clearVal == 9999)
            clearValText.text = "FAIL";
        else
            clearValText.text = "(" + clearVal.ToString() + "/" + maxCVal.ToString() + ")";
    }
}
