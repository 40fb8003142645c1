/*
 * Shows collected upgrade items as icons sorted into up to six rows, each row taking one item
 * type. GetItem walks the rows in order and stops at the first row already holding the same type,
 * or at the first free row, which it claims for that type. It then instantiates the icon as a
 * child of that row, records it, and plays its entry animation. ResetGetItem destroys every
 * recorded icon and frees all rows. OnEnable must run before either method, because it creates the
 * lists they use.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpItemGroup : Singleton<UpItemGroup> {

    /// <summary>
    /// Parent objects for the six rows; row N's icons are instantiated as children of lineN.
    /// </summary>
    public  GameObject line1;
    public  GameObject line2;
    public  GameObject line3;
    public  GameObject line4;
    public  GameObject line5;
    public  GameObject line6;

    /// <summary>
    /// Icons created in each row, kept only so ResetGetItem can destroy them.
    /// </summary>
    private List<GameObject> line1s;
    private List<GameObject> line2s;
    private List<GameObject> line3s;
    private List<GameObject> line4s;
    private List<GameObject> line5s;
    private List<GameObject> line6s;

    /// <summary>
    /// Set when a row is claimed by a type and cleared only by ResetGetItem, so a type keeps its
    /// row until the next reset.
    /// </summary>
    private bool inLine1 = false;
    private bool inLine2 = false;
    private bool inLine3 = false;
    private bool inLine4 = false;
    private bool inLine5 = false;
    private bool inLine6 = false;

    /// <summary>
    /// Item type a claimed row accepts; it is only compared while the row's inLine flag is true, so
    /// a stale value after a reset is harmless and gets overwritten on claim.
    /// </summary>
    private Item.ITEMTYPE line1Type;
    private Item.ITEMTYPE line2Type;
    private Item.ITEMTYPE line3Type;
    private Item.ITEMTYPE line4Type;
    private Item.ITEMTYPE line5Type;
    private Item.ITEMTYPE line6Type;

    /// <summary>
    /// Animator of the most recently instantiated icon; it keeps its value between calls.
    /// </summary>
    private Animator animIcon;

    /// <summary>
    /// The lists are recreated on every enable, but the inLine flags and row types are not reset
    /// here; ResetGetItem frees the rows.
    /// </summary>
    void OnEnable()
    {
        line1s = new List<GameObject> ();
        line2s = new List<GameObject> ();
        line3s = new List<GameObject> ();
        line4s = new List<GameObject> ();
        line5s = new List<GameObject> ();
        line6s = new List<GameObject> ();
    }

    /// <summary>
    /// 강화 아이템 추가
    /// </summary>
    /// <param name="_type">강화 아이템 타입</param>
    /// <param name="icon">강화 아이템 아이콘</param>
    public void GetItem(Item.ITEMTYPE _type, GameObject icon) {
        // Rows are checked in order, and a type is matched against a row only once that row is
        // claimed. For example, the types A, B, A, C go to row 1, row 2, row 1 (a second icon) and
        // row 3.
        if (!inLine1) {
            inLine1 = true;
            line1Type = _type;
            animIcon = Instantiate(icon, line1.transform).GetComponent<Animator>();
            line1s.Add(animIcon.gameObject);
        }
        else {
            if (line1Type == _type) {
                animIcon = Instantiate(icon, line1.transform).GetComponent<Animator>();
                line1s.Add(animIcon.gameObject);
            }
            else {
                if (!inLine2) {
                    inLine2 = true;
                    line2Type = _type;
                    animIcon = Instantiate(icon, line2.transform).GetComponent<Animator>();
                    line2s.Add(animIcon.gameObject);
                }
                else {
                    if (line2Type == _type) {
                        animIcon = Instantiate(icon, line2.transform).GetComponent<Animator>();
                        line2s.Add(animIcon.gameObject);
                    }
                    else {
                        if (!inLine3) {
                            inLine3 = true;
                            line3Type = _type;
                            animIcon = Instantiate(icon, line3.transform).GetComponent<Animator>();
                            line3s.Add(animIcon.gameObject);
                        }
                        else {
                            if (line3Type == _type) {
                                animIcon = Instantiate(icon, line3.transform).GetComponent<Animator>();
                                line3s.Add(animIcon.gameObject);
                            }
                            else {
                                if (!inLine4) {
                                    inLine4 = true;
                                    line4Type = _type;
                                    animIcon = Instantiate(icon, line4.transform).GetComponent<Animator>();
                                    line4s.Add(animIcon.gameObject);
                                }
                                else {
                                    if (line4Type == _type) {
                                        animIcon = Instantiate(icon, line4.transform).GetComponent<Animator>();
                                        line4s.Add(animIcon.gameObject);
                                    }
                                    else {
                                        if (!inLine5) {
                                            inLine5 = true;
                                            line5Type = _type;
                                            animIcon = Instantiate(icon, line5.transform).GetComponent<Animator>();
                                            line5s.Add(animIcon.gameObject);
                                        }
                                        else {
                                            if (line5Type == _type) {
                                                animIcon = Instantiate(icon, line5.transform).GetComponent<Animator>();
                                                line5s.Add(animIcon.gameObject);
                                            }
                                            else {
                                                // This is the last row. If all six rows are claimed
                                                // by other types, nothing is instantiated for the
                                                // new type.
                                                if (!inLine6) {
                                                inLine6 = true;
                                                line6Type = _type;
                                                animIcon = Instantiate(icon, line6.transform).GetComponent<Animator>();
                                                line6s.Add(animIcon.gameObject);
                                                }
                                                else {
                                                    if (line6Type == _type) {
                                                        animIcon = Instantiate(icon, line6.transform).GetComponent<Animator>();
                                                        line6s.Add(animIcon.gameObject);
                                                    }
                                                }
                                            }
                                        }	
                                    }
                                } 
                            }
                        }
                    }
                }
            }
        }

        // This runs on whatever animIcon holds. When no icon was created, that is the icon from an
        // earlier call, so the trigger replays on that icon.
        animIcon.SetTrigger("Tri_In");
    }

    /// <summary>
    /// 강화 아이템 전체 리셋
    /// </summary>
    public void ResetGetItem() {
        // Each non-empty list is destroyed element by element and then replaced, so stale
        // references to destroyed objects don't stay in it.
        if(line1s.Count > 0) {
            for (int i = 0; i < line1s.Count; i++) {
                Destroy(line1s[i]);
            }
            line1s = new List<GameObject>();
        }
        if (line2s.Count > 0) {
            for (int i = 0; i < line2s.Count; i++) {
                Destroy(line2s[i]);
            }
            line2s = new List<GameObject>();
        }
        if (line3s.Count > 0) {
            for (int i = 0; i < line3s.Count; i++) {
                Destroy(line3s[i]);
            }
            line3s = new List<GameObject>();
        }
        if (line4s.Count > 0) {
            for (int i = 0; i < line4s.Count; i++) {
                Destroy(line4s[i]);
            }
            line4s = new List<GameObject>();
        }
        if (line5s.Count > 0) {
            for (int i = 0; i < line5s.Count; i++) {
                Destroy(line5s[i]);
            }
            line5s = new List<GameObject>();
        }
        if (line6s.Count > 0) {
            for (int i = 0; i < line6s.Count; i++) {
                Destroy(line6s[i]);
            }
            line6s = new List<GameObject>();
        }
        // Clearing the flags frees every row, so the next GetItem claims line1 first regardless of
        // the old row types.
        inLine1 = inLine2 = inLine3 = inLine4 = inLine5 = inLine6 = false;
    }
}
