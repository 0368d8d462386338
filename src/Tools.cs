/*
 * Static helpers that convert screen points to game units, join arrays, read and write files under
 * a directory, and convert between DateTime, Unix seconds and clock strings. Handel builds its
 * byte packing on _ArrayJoint. Other classes raise their events through DoAction, which skips a
 * null event.
 */
using System;
using System.IO;
using UnityEngine;

public class Tools
{
    #region 坐标转换
    /// <summary>
    /// CENTER expects a point already measured from the screen center, while LEFTBOTTOM first
    /// subtracts half the screen size. Example on a 640x1136 screen: (640, 1136) becomes (320,
    /// 568), and times 0.01 gives (3.2, 5.68). Any other type gives zero.
    /// </summary>
    static public Vector2 Screen2Game(Vector2 screen, ScreenPosType posType = ScreenPosType.LEFTBOTTOM) {
        switch (posType)
        {
            case ScreenPosType.CENTER:
                return screen * screen2Pos;
            case ScreenPosType.LEFTBOTTOM:
                return (screen - new Vector2((Screen.width >> 1), (Screen.height >> 1))) * screen2Pos;
            default:
                return Vector2.zero;
        }
    }

    public enum ScreenPosType
    {
        CENTER,
        LEFTBOTTOM
    }

    static public float screen2Pos
    {
        get
        {
            // Scales so that the full screen height spans 11.36 units; at 1136 pixels high this
            // equals screen2Pos1136.
            return 11.36f / Screen.height;
        }
    }

    static public float screen2Pos1136
    {
        get
        {
            return 0.01f;
        }
    }
    #endregion

    public static void DoAction(Action action)
    {
        if(action != null) action();
    }

    public static T[] _ArrayJoint<T>(T[] front, T[] back)
    {
        if (front == null) front = new T[0];
        // Null inputs count as empty, so the result is always a new array holding front, then
        // back.
        if (back == null) back = new T[0];
        
        T[] data = new T[front.Length + back.Length];
        Array.Copy(front, 0, data, 0, front.Length);
        Array.Copy(back, 0, data, front.Length, back.Length);
        return data;
    }

    /// <summary>  
    /// 创建路径   
    /// </summary>  
    /// <param name="path">路径</param>  
    public static void CreatPath(string path)
    {
        if (Directory.Exists(path)) return;

        Directory.CreateDirectory(path);
    }

    /// <summary>  
    /// 删除文件   
    /// </summary>  
    /// <param name="path">路径</param>  
    /// <param name="name">文件名</param>  
    public static void DeleteFile(string path, string name)
    {
        path = path + "/" + name;
        if(File.Exists(path))
            File.Delete(path);
    }

    /// <summary>
    /// 文件是否存在
    /// </summary>
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// 读取文件
    /// </summary>
    public static byte[] ReadOnDisk(string path)
    {
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// Creates the directory first, since File.WriteAllBytes fails when the folder is missing.
    /// </summary>
    public static void SaveToDisk(byte[] bytes, string path, string name)
    {
        CreatPath(path);
        File.WriteAllBytes(path + "/" + name, bytes);
    }
    
    /// <summary>
    /// 获取当前时间戳
    /// </summary>
    /// <returns>The now unix time.</returns>
    public static int _GetNowUnixTime()
    {
        // Ticks divided by 10^7 gives seconds since DateTime's zero point; subtracting the
        // constant moves that to Unix seconds, which are then truncated to int.
        return (int)(DateTime.Now.ToUniversalTime().Ticks / 10000000 - 62135596800);
    }
    /// <summary>
    /// 获取unix时间戳
    /// </summary>
    /// <returns>The unix time.</returns>
    public static int _GetUnixTime(DateTime time)
    {
        return (int)(time.ToUniversalTime().Ticks / 10000000 - 62135596800);
    }
    
    public static DateTime _GetDateTime(long unixTime)
    {
        return new DateTime(1970, 1, 1).AddSeconds(unixTime).ToLocalTime();
    }

    public static string _GetHHMMSSTime(int time)
    {
        // Hours are not wrapped at 24: 3725 gives 01:02:05, and 90000 gives 25:00:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time / 3600, (time % 3600) / 60, time % 60);
    }
    
    /// <summary>
    /// 得到下个时间
    /// </summary>
    /// <returns>The next local time.</returns>
    /// <param name="hour">Hour.</param>
    public static DateTime _GetNextLocalTime(int hour)
    {   
        DateTime nowTime = DateTime.Now.ToLocalTime();
        
        // Stays on today only when the current hour is before the target; at or after it, the
        // result moves to tomorrow. Example at 14:30:20: hour 20 gives today at 20:00:00, and hour
        // 9 gives tomorrow at 09:00:00. Milliseconds are kept.
        DateTime s = nowTime.Hour < hour ? nowTime : nowTime.AddDays(1);
        s = s.AddHours(hour - s.Hour).AddMinutes(-s.Minute).AddSeconds(-s.Second);
        return s;
    }

    public interface IGetBytes
    {
        byte[] _GetBytes();
    }
}
