namespace BraviLio.Camera
{
    /// <summary>
    /// 相机触发模式（以 int 传给原生）；同一含义的不同写法为别名
    /// </summary>
    public enum En_TRIGGER_MODE
    {
        /// <summary>
        /// 连续采集，不触发
        /// </summary>
        TY_TRIGGER_MODE_OFF = 0,
        OFF = TY_TRIGGER_MODE_OFF,
        TRIGGER_MODE_OFF = TY_TRIGGER_MODE_OFF,
        /// <summary>
        /// 从模式：等待软触发或硬触发
        /// </summary>
        TY_TRIGGER_MODE_SLAVE = 1,
        TRIGGER_MODE_ON = TY_TRIGGER_MODE_SLAVE,
    }
}
