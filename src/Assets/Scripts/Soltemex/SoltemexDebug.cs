/*
 * Base component for debug logging. Public switches decide whether logs are taken at all, and
 * LOG_FILE_PATH names the output file. Protected helpers turn a message into text, either plainly
 * through ToString or by reflection over its public properties and fields. Other helpers append
 * text to the file, send it to Unity's console by level, and pick a colour for each level. None of
 * the helpers calls another, except HandleProtoMsg, which formats each member value through
 * HandleInfo.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Soltemex {
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum Enum_LogType {
        INFO,
        WARNING,
        ERROR,
    }

    /// <summary>
    /// 日志标签
    /// </summary>
    public enum Enum_LogTag {
        NONE,
    }

    /// <summary>
    /// 调试基类: 开关, 日志格式化与输出
    /// </summary>
    public class SoltemexDebug<T> : MonoBehaviour {
        /// <summary>
        /// Only m_Active and m_ReceiveMsg are read in this class, by AddLogCheck. The three output
        /// switches are not read here.
        /// </summary>
        public bool m_Active = true;
        public bool m_OutConsole = true;
        public bool m_OutScreen = false;
        public bool m_OutFile = false;
        public bool m_ReceiveMsg = true;

        /// <summary>
        /// 日志文件路径
        /// </summary>
        public string LOG_FILE_PATH = string.Empty;

        protected virtual void Awake() {
        }

        protected virtual void Start() {
        }

        /// <summary>
        /// 是否接收日志
        /// </summary>
        protected bool AddLogCheck(Enum_LogType logType, Enum_LogTag tag) {
            // The type and tag are ignored, so the answer depends only on the two switches. With
            // m_Active false, every level is refused.
            return this.m_Active && this.m_ReceiveMsg;
        }

        /// <summary>
        /// 普通信息转为文本
        /// </summary>
        protected string HandleInfo(System.Object msg) {
            // A null message becomes the text "null" instead of throwing.
            return (msg == null) ? "null" : msg.ToString();
        }

        /// <summary>
        /// 协议消息转为文本: 类型名, 然后每行一个 名字: 值
        /// </summary>
        protected string HandleProtoMsg(System.Object msg) {
            if (msg == null) {
                // Gives "null" with no type name.
                return HandleInfo(msg);
            }
            Type type = msg.GetType();
            StringBuilder builder = new StringBuilder(type.Name);
            // Indexers are skipped because GetValue with no index arguments would throw for them.
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (property.GetIndexParameters().Length == 0) {
                    // Each member goes on its own line as "Name: value", with properties ahead of
                    // fields. For example, an object of type Ping with Id 7 and Name "x" gives
                    // "Ping\nId: 7\nName: x". Nested objects are shown by their ToString and are
                    // not expanded.
                    builder.Append("\n" + property.Name + ": " + HandleInfo(property.GetValue(msg, null)));
                }
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                builder.Append("\n" + field.Name + ": " + HandleInfo(field.GetValue(msg)));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 写入日志文件
        /// </summary>
        protected void AddToFile(string strMessage) {
            // Opens, appends and closes the file on every call, creating it if it is missing. Each
            // message ends with Environment.NewLine.
            File.AppendAllText(LOG_FILE_PATH, strMessage + Environment.NewLine);
        }

        /// <summary>
        /// 按日志类型输出到控制台
        /// </summary>
        protected void AddToConsole(Enum_LogType logType, string strMessage) {
            // A value outside the three cases writes nothing.
            switch (logType) {
                case Enum_LogType.INFO:
                    Debug.Log(strMessage);
                    break;
                case Enum_LogType.WARNING:
                    Debug.LogWarning(strMessage);
                    break;
                case Enum_LogType.ERROR:
                    Debug.LogError(strMessage);
                    break;
            }
        }

        /// <summary>
        /// 日志类型对应的颜色
        /// </summary>
        protected Color GetLogColor(Enum_LogType logType) {
            // INFO, and any value not listed, falls back to white.
            switch (logType) {
                case Enum_LogType.WARNING:
                    return Color.yellow;
                case Enum_LogType.ERROR:
                    return Color.red;
                default:
                    return Color.white;
            }
        }
    }
}
