/*
 * An in-game log console that collects messages, shows them in draggable on-screen windows, and
 * can also pass them to file and console output. LogInfo, LogWarn and LogError all go through
 * AddLog. AddLog applies the editor gate and the base AddLogCheck filter, stamps each message with
 * its tag and the time, then sends it to each enabled output. Messages for the screen go into a
 * capped list whose per-type counters must always match its contents. Each OnGUI frame draws a
 * fold button window, the main scrolling log window, a bar of controls below it, and, when
 * toggled, a settings window with one button per ExtenActionConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soltemex {
    public class ObleRex : SoltemexDebug<ObleRex> {
        /// <summary>
        /// Per-type cap, used only when m_LogDeleteByTime is false.
        /// </summary>
        private const int MAX_MSG_CNT = 100; //>只是显示的，而不是记录中的日志
        /// <summary>
        /// Shared height for the fold window, the second control row and the minimum height of
        /// settings buttons.
        /// </summary>
        private const float m_oneHeight = 44f;
        /// <summary>
        /// Set copies outScreen into this field; OnGUI draws nothing unless this and m_Active are
        /// both true.
        /// </summary>
        public bool m_DoOnGUI = false;
        /// <summary>
        /// True keeps at most 300 entries in total by dropping the oldest one; false caps each log
        /// type separately at MAX_MSG_CNT.
        /// </summary>
        public bool m_LogDeleteByTime = true;

        /// <summary>
        /// With the defaults here (false, true), AddLog and AddAction return at once until Set
        /// passes isNowEditor true or onlyUseInEditor false.
        /// </summary>
        public bool m_IsNowEditor = false;
        public bool m_OnlyUseInEditor = true;

        /// <summary>
        /// These three counters must equal the number of list entries of each type; AddToScreen and
        /// the Clear button update them together with the list.
        /// </summary>
        private int m_CntInfo = 0;
        private int m_CntWarning = 0;
        private int m_CntError = 0;

        /// <summary>
        /// Entries are only ever appended, so index 0 is always the oldest.
        /// </summary>
        private List<MsgInfo> m_listMsgList = new List<MsgInfo>();
        private Vector2 m_vtScrollView = Vector2.zero;
        private bool m_ShowError = true;
        private bool m_ShowWarning = true;
        private bool m_ShowInfo = true;
        /// <summary>
        /// When true, RefreshMainUI forces the scroll position to the bottom every frame.
        /// </summary>
        private bool m_ShowNewer = false;
        private bool m_ShowSetting = false;
        /// <summary>
        /// While folded, only the small float window is drawn, and the main window follows it.
        /// </summary>
        private bool m_IsFold = false;


        /// <summary>
        /// Main window starts as the left half of the screen plus 15 px, and the settings window
        /// fills the rest of the top half; on 1920x1080 that is 975x540 at x 0 and 945x540 at x
        /// 975.
        /// </summary>
        private Rect m_rectMain = new Rect(0, 0, Screen.width * 0.5f + 15, Screen.height * 0.5f);
        private Rect m_recSetting = new Rect(Screen.width * 0.5f + 15, 0, Screen.width * 0.5f - 15, Screen.height * 0.5f);
        private GUIStyle myStyle = new GUIStyle();
        /// <summary>
        /// Only a starting value; while unfolded, OnGUI rebuilds this rect under the main window
        /// every frame.
        /// </summary>
        private Rect m_rectFloat = new Rect(100,100, m_oneHeight, m_oneHeight);
        GUILayoutOption[] myOption;

        protected override void Awake() {
            base.Awake();
            // Registering the six built-in toggles here places them first in CtrAction, so they
            // lead the settings grid.
            this.AddSysAction();
        }

        protected override void Start() {
            base.Start();
            myStyle.fontSize = 12;
            myStyle.normal.textColor = Color.white;
            myStyle.margin = new RectOffset(0, 0, 2, 2);
            myOption = new GUILayoutOption[1];
            // Settings buttons use this option so each row is at least m_oneHeight tall.
            myOption[0] = GUILayout.MinHeight(m_oneHeight);
        }

        /// <summary>
        /// 日志信息
        /// </summary>
        public void LogInfo(System.Object msg, Enum_LogTag tag = Enum_LogTag.NONE, bool isProtoMsg = false) {
            // All three public log methods differ only in the type they pass; AddLog does the
            // filtering and formatting.
            AddLog(msg, Enum_LogType.INFO, tag, isProtoMsg);
        }

        /// <summary>
        /// 警告信息
        /// </summary>
        public void LogWarn(System.Object msg, Enum_LogTag tag = Enum_LogTag.NONE, bool isProtoMsg = false) {
            AddLog(msg, Enum_LogType.WARNING, tag, isProtoMsg);
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public void LogError(System.Object msg, Enum_LogTag tag = Enum_LogTag.NONE, bool isProtoMsg = false) {
            AddLog(msg, Enum_LogType.ERROR, tag, isProtoMsg);
        }

        /// <summary>
        /// 设置是否开启调试
        /// </summary>
        public void Set(bool outConsole = true, bool outScreen = false, bool outFile = false, bool isNowEditor = false, bool onlyUseInEditor = true) {
            // outScreen both enables collection in AddToScreen and drawing in OnGUI.
            this.m_OutConsole = outConsole;
            this.m_OutScreen = outScreen;
            this.m_DoOnGUI = this.m_OutScreen;
            this.m_IsNowEditor = isNowEditor;
            this.m_OnlyUseInEditor = onlyUseInEditor;

            this.m_OutFile = outFile;
            // LOG_FILE_PATH is assigned only when file output is on; in the editor it sits in the
            // project folder above Assets, otherwise under persistentDataPath.
            if (m_OutFile) {
                if (this.m_IsNowEditor) {
                    LOG_FILE_PATH = Application.dataPath + "/../" + "SoltemexDebug.txt";
                } else {
                    LOG_FILE_PATH = Application.persistentDataPath + "/" + "SoltemexDebug.txt";
                }
            }
        }


        /// <summary>
        /// 增加日志信息
        /// </summary>
        protected void AddLog(System.Object msg, Enum_LogType logType = Enum_LogType.INFO,Enum_LogTag tag = Enum_LogTag.NONE, bool isProtoMsg = false, bool isDirect = true) {
            // Same gate as AddAction: outside the editor, logging is dropped while
            // m_OnlyUseInEditor is true.
            if (this.m_OnlyUseInEditor && this.m_IsNowEditor == false) {
                return;
            }

            // Messages the base class rejects for this type and tag are dropped before any
            // formatting cost.
            if (AddLogCheck(logType,tag) == false) {
                return;
            }
            string strMessage = string.Empty;
            if (isProtoMsg) {
                strMessage = base.HandleProtoMsg(msg);
            } else {
                strMessage = base.HandleInfo(msg);
            }
            // A header line comes first, e.g. tag NONE at 14:05:09 gives "NONE 14:05:09 ->"
            // followed by a newline and the message.
            strMessage = tag.ToString() + " " + DateTime.Now.ToString("HH:mm:ss") + " ->\n" + strMessage;
            //显示
            if (this.m_OutScreen) {
                AddToScreen(strMessage, logType);
            }

            //写入文本
            if (base.m_OutFile) {
                AddToFile(strMessage);
            }

            //按形式输出
            if (this.m_OutConsole) {
                AddToConsole(logType, strMessage);
            }
        }

        /// <summary>
        /// 在GUI界面中显示日志信息
        /// </summary>
        private void AddToScreen(string strMessage, Enum_LogType logType) {
            // Time mode removes at most one entry per call: at 300 entries the oldest is removed
            // (299) and the new one added (300 again).
            if (this.m_LogDeleteByTime) {
                if (m_CntWarning+m_CntInfo+m_CntError >= 300) {
                    MsgInfo oldest = m_listMsgList[0];
                    if (oldest != null) {
                        m_listMsgList.Remove(oldest);
                        switch (oldest.m_logType) {
                            case Enum_LogType.INFO:
                                this.m_CntInfo--;
                                break;
                            case Enum_LogType.WARNING:
                                this.m_CntWarning--;
                                break;
                            case Enum_LogType.ERROR:
                                this.m_CntError--;
                                break;
                        }
                    }
                }
            } else {
                // Per-type mode removes the oldest entries of the incoming type until its count is
                // below the cap. After switching from time mode with 250 INFO entries, one new
                // INFO removes 151 of them (leaving 99) before adding the 100th.
                switch (logType) {
                    case Enum_LogType.WARNING:
                        while (m_CntWarning>= MAX_MSG_CNT) {
                            MsgInfo memInfo = m_listMsgList.Find(x=>x.m_logType == Enum_LogType.WARNING);
                            if (memInfo != null) {
                                m_listMsgList.Remove(memInfo);
                                this.m_CntWarning--;
                            } else {
                                // Stops the loop if the counter claims more entries than the list
                                // holds.
                                break;
                            }
                        }
                        break;
                    case Enum_LogType.INFO:
                        while (m_CntInfo >= MAX_MSG_CNT) {
                            MsgInfo memInfo = m_listMsgList.Find(x => x.m_logType == Enum_LogType.INFO);
                            if (memInfo != null) {
                                m_listMsgList.Remove(memInfo);
                                this.m_CntInfo--;
                            } else {
                                break;
                            }
                        }
                        break;
                    case Enum_LogType.ERROR:
                        while (m_CntError >= MAX_MSG_CNT) {
                            MsgInfo memInfo = m_listMsgList.Find(x => x.m_logType == Enum_LogType.ERROR);
                            if (memInfo != null) {
                                m_listMsgList.Remove(memInfo);
                                this.m_CntError--;
                            } else {
                                break;
                            }
                        }
                        break;
                }
            }

            // The counter is raised together with the append so the counter-to-list match holds.
            switch (logType) {
                case Enum_LogType.INFO:
                    this.m_CntInfo++;
                    break;
                case Enum_LogType.WARNING:
                    this.m_CntWarning++;
                    break;
                case Enum_LogType.ERROR:
                    this.m_CntError++;
                    break;
            }
            m_listMsgList.Add(new MsgInfo() { m_strMessage = strMessage, m_logType = logType });
        }

        private void OnGUI() {
            if (m_Active == false || m_DoOnGUI == false) {
                return;
            }

            // Folded: the hidden main window is placed so its bottom-left corner meets the float
            // window's top-left, so dragging the float also moves the main window. Unfolded: the
            // float sits under the main window as its first quarter.
            if (m_IsFold) {
                m_rectMain.x = m_rectFloat.x;
                m_rectMain.y = m_rectFloat.y - m_rectMain.height;
            } else {
                m_rectFloat = new Rect(m_rectMain.x, m_rectMain.y + m_rectMain.height, m_rectMain.width * 0.25f, m_oneHeight);
            }

            // GUILayout.Window returns the rect after any drag, which the next frame uses.
            m_rectFloat = GUILayout.Window(2, m_rectFloat, RefreshFloatUI,"");
            // The bottom bar is drawn in screen coordinates outside any window, so it is placed
            // relative to m_rectMain by hand.
            FillBottomCtr();

            if (m_IsFold) {
                return;
            }

            m_rectMain = GUI.Window(0, m_rectMain, RefreshMainUI, "SoltemexDebug");
            if (m_ShowSetting) {
                // The settings window stays docked to the main window's right edge.
                m_recSetting.x = m_rectMain.x + m_rectMain.width;
                m_recSetting.y = m_rectMain.y;
                GUI.Window(1, m_recSetting, RefreshSettingUI, "Setting");
            }
        }

        private void FillBottomCtr() {
            if (m_IsFold) {
                return;
            }

            GUI.color = Color.green;
            // First row beside the float window: Set spans 25%–62.5% of the main width and Clear
            // 62.5%–100%.
            if (GUI.Button(new Rect(m_rectMain.x + m_rectMain.width * 0.25f, m_rectMain.y + m_rectMain.height, m_rectMain.width * 0.375f, 49f), "Set")) {
                m_ShowSetting = !m_ShowSetting;
            }
            GUI.color = Color.white;
            if (GUI.Button(new Rect(m_rectMain.x + m_rectMain.width * 0.625f, m_rectMain.y + m_rectMain.height, m_rectMain.width * 0.375f, 49f), "Clear")) {
                // Counters are reset along with the list so the capping logic starts from zero.
                this.m_listMsgList.Clear();
                m_CntError = 0;
                m_CntInfo = 0;
                m_CntWarning = 0;
            }
            // Second row, one button per quarter of the main width: W+, W-, F+, F-.
            if (GUI.Button(new Rect(m_rectMain.x, m_rectMain.y + m_rectMain.height + m_oneHeight+5, m_rectMain.width * 0.25f, m_oneHeight), "W+")) {
                float add = 10;
                // The height step follows the screen aspect, e.g. 1080/1920*10 = 5.625 px per 10
                // px of width; the settings window is resized by the same amounts.
                float addH = ((float)Screen.height / Screen.width)*add;
                m_rectMain.width += add;
                m_rectMain.height += addH;
                m_recSetting.width += add;
                m_recSetting.height += addH;
            }
            if (GUI.Button(new Rect(m_rectMain.x + m_rectMain.width * 0.25f, m_rectMain.y + m_rectMain.height + m_oneHeight + 5, m_rectMain.width * 0.25f, m_oneHeight), "W-")) {
                float add = 10;
                float addH = ((float)Screen.height / Screen.width) * add;
                m_rectMain.width -= add;
                m_rectMain.height -= addH;
                m_recSetting.width -= add;
                m_recSetting.height -= addH;
            }
            if (GUI.Button(new Rect(m_rectMain.x+ m_rectMain.width*0.5f, m_rectMain.y + m_rectMain.height + m_oneHeight + 5, m_rectMain.width * 0.25f, m_oneHeight), "F+")) {
                myStyle.fontSize +=1;
            }
            if (GUI.Button(new Rect(m_rectMain.x + m_rectMain.width * 0.75f, m_rectMain.y + m_rectMain.height + m_oneHeight + 5, m_rectMain.width * 0.25f, m_oneHeight), "F-")) {
                myStyle.fontSize -= 1;
            }
        }


        #region 额外功能处理
        /// <summary>
        /// 额外的功能按钮
        /// </summary>
        List<ExtenActionConfig> CtrAction = new List<ExtenActionConfig>();

        /// <summary>
        /// 添加额外的功能按钮
        /// </summary>
        public void AddAction(ExtenActionConfig config) {
            if (this.m_Active == false) {
                return;
            }

            if (this.m_OnlyUseInEditor && this.m_IsNowEditor == false) {
                return;
            }

            // Configs are keyed by name: an existing entry with the same name is removed, then the
            // new one is appended at the end. A null config matches nothing and adds nothing.
            var find = CtrAction.Find(x=>config != null && x.name.Equals(config.name));
            if (find != null) {
                CtrAction.Remove(find);
            }
            if (config != null) {
                CtrAction.Add(config);
            }
        }

        /// <summary>
        /// 添加额外的功能按钮
        /// </summary>
        private void AddSysAction() {
            // Each built-in action flips its flag and recolors its own button green for on and
            // white for off; the starting color comes from the flag's current value.
            CtrAction.Add(new ExtenActionConfig() { name = "ReceiveMsg", action = (x) => { this.m_ReceiveMsg = !this.m_ReceiveMsg; x.color = (m_ReceiveMsg) ? Color.green : Color.white; }, color = (m_ReceiveMsg) ? Color.green : Color.white });
            CtrAction.Add(new ExtenActionConfig() { name = "ToBottom", action = (x) => { this.m_ShowNewer = !this.m_ShowNewer; x.color = (m_ShowNewer) ? Color.green : Color.white; }, color = (m_ShowNewer) ? Color.green : Color.white });
            CtrAction.Add(new ExtenActionConfig() { name = "DeleteByTime", action = (x) => { this.m_LogDeleteByTime = !this.m_LogDeleteByTime; x.color = (m_LogDeleteByTime) ? Color.green : Color.white; }, color = (m_LogDeleteByTime) ? Color.green : Color.white });
            CtrAction.Add(new ExtenActionConfig() { name = "Info", action = (x) => { this.m_ShowInfo = !this.m_ShowInfo; x.color = (m_ShowInfo) ? Color.green : Color.white; }, color = (m_ShowInfo) ? Color.green : Color.white });
            CtrAction.Add(new ExtenActionConfig() { name = "Warn", action = (x) => { this.m_ShowWarning = !this.m_ShowWarning; x.color = (m_ShowWarning) ? Color.green : Color.white; }, color = (m_ShowWarning) ? Color.green : Color.white });
            CtrAction.Add(new ExtenActionConfig() { name = "Error", action = (x) => { this.m_ShowError = !this.m_ShowError; x.color = (m_ShowError) ? Color.green : Color.white; }, color = (m_ShowError) ? Color.green : Color.white });
        }
        #endregion

        #region   GUI UI处理
        /// <summary>
        /// Lays buttons out two per row, opening a row at even indexes and closing it at odd ones.
        /// </summary>
        private void RefreshSettingUI(int iWindowID) {
            GUILayout.BeginVertical();
            int index = 0;
            //一行2个
            int rowCnt = 2;
            foreach (var i in CtrAction) {
                if (index % rowCnt == 0) {
                    GUILayout.BeginHorizontal();
                }
                // Null entries or entries without an action draw nothing but still advance index,
                // which leaves an empty slot in the grid.
                if (i != null && i.action != null) {
                    GUI.color = i.color;
                    if (GUILayout.Button(i.name, myOption)) {
                        if (i.action != null) {
                            i.action(i);
                        }
                    }
                    GUI.color = Color.white;
                }
                if (index % rowCnt == rowCnt - 1) {
                    GUILayout.EndHorizontal();
                }
                index++;
            }
            // Closes a half-filled last row; with 7 entries the rows are (0,1), (2,3), (4,5), (6).
            if (index % rowCnt != 0) {
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }
        #endregion



        private void RefreshFloatUI(int winId) {
            GUI.color = (m_IsFold) ? Color.green : Color.white;
            // Label and green tint show the fold state; the button toggles between folded and
            // shown.
            if (GUILayout.Button((m_IsFold) ? "S" : "H")) {
                this.m_IsFold = !this.m_IsFold;
            }
            GUI.color = Color.white;
            // With no rect, the whole float window acts as a drag handle.
            GUI.DragWindow();
        }

        private void RefreshMainUI(int iWindowID) {
            float scrollBarWid = 13;
            // Leaves room for a 13 px scrollbar and a margin; the drag area covers almost all of
            // the window.
            float wid = m_rectMain.width - scrollBarWid;
            float hei = m_rectMain.height - 10 - scrollBarWid;
            GUI.DragWindow(new Rect(0, 0, wid - 5, hei - 5));
            if (m_ShowNewer) {
                // A large y scrolls the view to the newest entries at the bottom.
                m_vtScrollView.y = 10000;
            } 

            m_vtScrollView =
            GUILayout.BeginScrollView(this.m_vtScrollView,
                                      GUILayout.Width(wid),
                                      GUILayout.Height(hei));

            int cnt = m_listMsgList.Count;
            // Entries are drawn oldest first, skipping types whose toggle is off, each tinted by
            // GetLogColor.
            for (int i = 0; i < cnt; i++) {
                if (IsShow(m_listMsgList[i].m_logType)) {//需要过滤
                    GUI.color = GetLogColor(m_listMsgList[i].m_logType);
                    GUI.skin.box.alignment = TextAnchor.UpperLeft;
                    GUI.skin.box.wordWrap = true;
                    GUILayout.Label(m_listMsgList[i].m_strMessage, myStyle);
                }
            }

            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Returns true only for ERROR, WARNING or INFO with their toggle on; any other type is
        /// hidden.
        /// </summary>
        private bool IsShow(Enum_LogType type) {
            if (m_ShowError && type == Enum_LogType.ERROR) {
                return true;
            }
            if (m_ShowWarning && type == Enum_LogType.WARNING) {
                return true;
            }
            if(m_ShowInfo && type == Enum_LogType.INFO) {
                return true;
            }
            return false;
        }

        #region LogInfo
        /// <summary>
        /// One stored screen entry: the formatted text and the type used for filtering and for the
        /// per-type counters.
        /// </summary>
        class MsgInfo {
            public string m_strMessage;
            public Enum_LogType m_logType;
        }

        /// <summary>
        /// A settings button: name is its label and the key AddAction replaces by. action receives
        /// the config itself so it can change its own color. Color is yellow unless set.
        /// </summary>
        public class ExtenActionConfig {
            public string name;
            public Action<ExtenActionConfig> action;
            public Color color = Color.yellow;


        }
        #endregion
    }
}
