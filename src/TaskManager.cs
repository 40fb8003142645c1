/*
 * Keeps the selected character's task progress and shows up to three current tasks on the taskBars
 * rows. Five seconds after Start it loads that character's taskDatas, builds the 30-entry task
 * table (SetTask), picks the current tasks (ReadyTask) and fills the rows (SetupTaskBar); SetTask
 * must run first because the other two read taskDic and write taskClear. A task's id is also its
 * index in taskDatas, and TaskClear relies on that when stamping completDate. TaskCheck records a
 * clear for a shown task, and ResetTask later swaps cleared tasks for the next unused ids until
 * the table runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : Singleton<TaskManager>
{
    /// <summary>
    /// In the value array, a 0 in the second slot means the row shows no progress counter.
    /// </summary>
    Dictionary<int, object[]> taskDic;
    //Dictionary Data = Task Content, Clear Value
    [HideInInspector]
    public Dictionary<int, bool> taskClear;
    //Task id = idx, taskClear[idx]; taskClear = true
    public List<object[]> currTasks;
    //object[] task = {TaskData.id, isNew}
    List<DataInfo.TaskData> taskDatas;
    /// <summary>
    /// Must hold at least three rows, since every loop over it runs indexes 0 to 2.
    /// </summary>
    public TaskBarCtrl[] taskBars;

    void Start()
    {
        StartCoroutine(DataLoadDelay());
    }

    IEnumerator DataLoadDelay()
    {
        // Until this wait ends, taskDatas, taskDic and currTasks are still unset, so calls into
        // the other methods before then have no data to work on.
        yield return new WaitForSeconds(5f);
        taskDatas = DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].taskDatas;
        SetTask();
        ReadyTask();
        SetupTaskBar();
    }

    /// <summary>
    /// Marks the three shown tasks as cleared with zero coins, using the ids currently set on the
    /// bars.
    /// </summary>
    void TmpTaskClear()
    {
        for (int i = 0; i < 3; i++)
        {
            TaskClear(taskBars[i].id, 0);
        }
    }

    public void ReadyTask()
    {
        // Rebuilt on each call; tasks kept from saved data enter with isNew false.
        currTasks = new List<object[]>();
        
        //수행되지 않은 3개의 Task를 추가
        if(taskDatas.Count == 0)
        {
            // With no saved data, the list is seeded with ids 0, 1 and 2.
            for (int i = 0; i < 3; i++)
            {
                taskDatas.Add(new DataInfo.TaskData());
                taskDatas[i].id = i;
            }
        }

        for (int i = 0; i < taskDatas.Count; i++)
        {
            // A completDate of DateTime.MinValue marks a task as not yet completed.
            if (taskDatas[i].completDate == System.DateTime.MinValue)
            {
                object[] task = new object[2];
                task[0] = taskDatas[i].id;
                task[1] = false;

                currTasks.Add(task);
            }
        }

        //Task를 3으로 늘린다. CurrTask가 현재 사용 task 데이터임. 현재 비어있는 task는 taskDatas에 새로 추가
        while (currTasks.Count < 3 && taskDatas.Count < taskDic.Count)
        {
            // New entries take id = taskDatas.Count, which keeps each id equal to its index.
            // Example: saved ids 0 to 4, with 0, 1 and 3 done, give current tasks 2 and 4, then id
            // 5 is added. The loop stops at three tasks or once all taskDic.Count ids exist.
            DataInfo.TaskData data = new DataInfo.TaskData();
            data.id = taskDatas.Count;
            taskDatas.Add(data);

            object[] task = new object[2];
            task[0] = data.id;
            task[1] = false;

            currTasks.Add(task);
        }

        //TaskClear const를 업데이트 시켜줌. taskClear == true일경우 Task를 클리어하여 보상을 받은상태
        for (int i = 0; i < taskDic.Count; i++)
        {
            // Every id in the table gets an entry: true only for saved tasks with a completion
            // date, and false for the rest and for ids not yet reached.
            if(i < taskDatas.Count)
            {
                if (taskDatas[i].completDate == System.DateTime.MinValue)
                {
                    taskClear[i] = false;
                }
                else
                {
                    taskClear[i] = true;
                }
            }
            else
            {
                taskClear[i] = false;
            }            
        }

        // Saves because the top-up may have added entries to taskDatas.
        DataManager.Instance.Save();
    }

    //ResetTask == 3개의 Task가 모두 끝난 이후 다음 조건으로 넘어가는 프로세스
    public void ResetTask()
    {
        // New ids continue after the highest current id, not after taskDatas.Count.
        int currTaskIdx = 0;
        //Get the highest id among the current tasks
        for (int i = 0; i < currTasks.Count; i++)
        {
            if ((int)currTasks[i][0] > currTaskIdx)
                currTaskIdx = (int)currTasks[i][0];
        }

        List<object[]> tmpCurrTask = new List<object[]>();

        //currtask에 3개의 task가 있기때문에 모두 확인
        for (int i = 0; i < currTasks.Count; i++)
        {
            //각 task의 값을 확인
            object[] task = new object[2];
            //taskClear[0] = True 라면 Task를 완수 하여 보상을 받았다는 뜻임으로
            //task가 완수되었다면 새로운 task를 추가 시킴 이때 currTaskIdx가 사용되며 task의 개수가 제한 되어있으면 다음 task를 추가하지 않음.
            if (taskClear[(int)currTasks[i][0]])
            {
                if (taskDic.Count > currTaskIdx + 1)
                {
                    DataInfo.TaskData data = new DataInfo.TaskData();
                    // Ids are handed out in ascending order from the highest current id, so
                    // currTasks {3, 4, 5} with 4 cleared becomes {3, 6, 5}, keeping slot order,
                    // with 6 flagged as new.
                    data.id = ++currTaskIdx;
                    taskDatas.Add(data);

                    task[0] = data.id;
                    // isNew true makes the row show its new marker.
                    task[1] = true;
                    tmpCurrTask.Add(task);
                }
            }
            else
            {
                task[0] = currTasks[i][0];
                task[1] = false;
                tmpCurrTask.Add(task);
            }
        }
        currTasks = new List<object[]>();
        for (int i = 0; i < tmpCurrTask.Count; i++)
        {
            currTasks.Add(tmpCurrTask[i]);
        }

        SetupTaskBar();

        // Runs only once per character: when no current tasks remain and the character's
        // isTaskClear flag is still false, it shows and logs the completion message, then sets and
        // saves the flag.
        if (currTasks.Count == 0 && !DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isTaskClear)
        {
            
            string str = "모든 테스크 완수";
            UIManager.Instance.PopupFire(str);
            LogBookManager.Instance.MakeHistory(str, System.DateTime.Now, 10, 1);
            DataManager.Instance.gameData.chars[DataManager.Instance.gameData.selChar].isTaskClear = true;
            DataManager.Instance.Save();
        }
    }

    public void SetupTaskBar()
    {
        for (int i = 0; i < 3; i++)
        {
            //if currTask < 3 현재 Task가 3 이하일경우 남은 Task가 없다는 뜻이라 기존 Task Bar 끄기
            if(i < currTasks.Count)
            {
                // Passes the id, display text, new flag and clear value from currTasks and
                // taskDic; the check mark is cleared before the slide-in trigger fires.
                taskBars[i].SetupTaskBar((int)currTasks[i][0], (string)taskDic[(int)currTasks[i][0]][0], (bool)currTasks[i][1], (int)taskDic[(int)currTasks[i][0]][1]);
                taskBars[i].ClearCheck(false);
                taskBars[i].BarAnim(true);
            }
            else
            {
                // Rows without a task are unchecked and reset.
                taskBars[i].ClearCheck(false);
                taskBars[i].BarAnim(false);
            }
            
        }
    }

    //TaskCheck == 퀘스트 조건을 만족했을때 한번 불러짐
    public void TaskCheck(int id, int getCoin)
    {
        
        // Acts only if one of the three rows shows this id; the first match is cleared, recorded
        // in history with getCoin, and animated.
        for (int i = 0; i < 3; i++)
        {
            if(id == taskBars[i].id)
            {
                TaskClear(taskBars[i].id, getCoin);
                UIManager.Instance.animTaskPopup.SetTrigger("Tri_Clear");
                taskBars[i].ClearCheck(true);
                break;
            }
        }        
    }
    //TaskBarValCheck == 일정 퀘스트에 "클리어 값"이 있다면 그부분을 재연산하기위해 사용
    public void TaskBarValCheck(int id, int val)
    {
        // The value is shown as progress against the row's max, or as FAIL when it is 9999.
        for (int i = 0; i < 3; i++)
        {
            if (id == taskBars[i].id)
            {
                taskBars[i].SetClearVal(val);
                break;
            }
        }
    }

    public void TaskClear(int id, int getCoin)
    {
        // taskDatas is indexed by id, so the id must already exist as an entry in that list.
        taskDatas[id].completDate = System.DateTime.Now;
        
        taskClear[id] = true;
        // The history entry uses the task text, the stamp just set and the coin amount.
        LogBookManager.Instance.MakeHistory((string)taskDic[id][0], taskDatas[id].completDate, getCoin, 0);
        DataManager.Instance.Save();
    }

    //각 task data를 관리하기위해서 미리 배열해둠 Task Detail, 클리어 값.
    public void SetTask()
    {
        // taskClear is recreated empty here and filled only by ReadyTask, so SetTask must come
        // before it.
        taskDic = new Dictionary<int, object[]>();
        taskClear = new Dictionary<int, bool>();
        // Ids run 0 to 29; the second value is the target count shown as (n/N), or 0 for tasks
        // without a counter.
        object[] tmp0 = { LanguageInput.Instance.task0, 0 };
        object[] tmp1 = { LanguageInput.Instance.task1, 8 };
        object[] tmp2 = { LanguageInput.Instance.task2, 0 };
        object[] tmp3 = { LanguageInput.Instance.task3, 5 };
        object[] tmp4 = { LanguageInput.Instance.task4, 5 };
        object[] tmp5 = { LanguageInput.Instance.task5, 0 };
        object[] tmp6 = { LanguageInput.Instance.task6, 0 };
        object[] tmp7 = { LanguageInput.Instance.task7, 5 };
        object[] tmp8 = { LanguageInput.Instance.task8, 0 };
        object[] tmp9 = { LanguageInput.Instance.task9, 0 };
        object[] tmp10 = { LanguageInput.Instance.task10, 2 };
        object[] tmp11 = { LanguageInput.Instance.task11, 20 };
        object[] tmp12 = { LanguageInput.Instance.task12, 0 };
        object[] tmp13 = { LanguageInput.Instance.task13, 20 };
        object[] tmp14 = { LanguageInput.Instance.task14, 0 };
        object[] tmp15 = { LanguageInput.Instance.task15, 3 };
        object[] tmp16 = { LanguageInput.Instance.task16, 0 };
        object[] tmp17 = { LanguageInput.Instance.task17, 2 };
        object[] tmp18 = { LanguageInput.Instance.task18, 5 };
        object[] tmp19 = { LanguageInput.Instance.task19, 0 };
        object[] tmp20 = { LanguageInput.Instance.task20, 10 };
        object[] tmp21 = { LanguageInput.Instance.task21, 0 };
        object[] tmp22 = { LanguageInput.Instance.task22, 5 };
        object[] tmp23 = { LanguageInput.Instance.task23, 20 };
        object[] tmp24 = { LanguageInput.Instance.task24, 3 };
        object[] tmp25 = { LanguageInput.Instance.task25, 0 };
        object[] tmp26 = { LanguageInput.Instance.task26, 5 };
        object[] tmp27 = { LanguageInput.Instance.task27, 30 };
        object[] tmp28 = { LanguageInput.Instance.task28, 0 };
        object[] tmp29 = { LanguageInput.Instance.task29, 0 };

        taskDic[0] = tmp0;
        taskDic[1] = tmp1;
        taskDic[2] = tmp2;
        taskDic[3] = tmp3;
        taskDic[4] = tmp4;
        taskDic[5] = tmp5;
        taskDic[6] = tmp6;
        taskDic[7] = tmp7;
        taskDic[8] = tmp8;
        taskDic[9] = tmp9;
        taskDic[10] = tmp10;
        taskDic[11] = tmp11;
        taskDic[12] = tmp12;
        taskDic[13] = tmp13;
        taskDic[14] = tmp14;
        taskDic[15] = tmp15;
        taskDic[16] = tmp16;
        taskDic[17] = tmp17;
        taskDic[18] = tmp18;
        taskDic[19] = tmp19;
        taskDic[20] = tmp20;
        taskDic[21] = tmp21;
        taskDic[22] = tmp22;
        taskDic[23] = tmp23;
        taskDic[24] = tmp24;
        taskDic[25] = tmp25;
        taskDic[26] = tmp26;
        taskDic[27] = tmp27;
        taskDic[28] = tmp28;
        taskDic[29] = tmp29;
    }

    //id에 해당하는 task가 현재 진행중인 task인지 확인
    public bool CurrTaskCheck(int id)
    {
        // Linear scan of currTasks comparing ids; returns false when the list is empty.
        for (int i = 0; i < currTasks.Count; i++)
        {
            if ((int)currTasks[i][0] == id)
                return true;
        }

        return false;
    }
}
