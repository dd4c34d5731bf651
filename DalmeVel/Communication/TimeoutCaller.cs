namespace DalmeVel.Communication
{
    /// <summary>
    /// 定时器回调委托
    /// </summary>
    /// <param name="userdata"></param>
    public delegate void TimeoutCaller(object userdata);
}
