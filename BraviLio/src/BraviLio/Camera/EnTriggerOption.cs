namespace BraviLio.Camera
{
    public enum EnTriggerOption
    {
        /// <summary>
        /// 不触发
        /// </summary>
        Trigger_None = 0,
        /// <summary>
        /// 硬触发
        /// </summary>
        Trigger_Hardware = 1,
        /// <summary>
        /// 软连续触发
        /// </summary>
        Trigger_SoftContinue = 2,
        /// <summary>
        /// 软件单触发
        /// </summary>
        Trigger_SoftSingle = 3,

        // 同一方式的其他写法
        Hardware = Trigger_Hardware,
        SoftTimer = Trigger_SoftContinue, ConsequenceTrigger = Trigger_SoftContinue,
        softTimer_single = Trigger_SoftSingle, OneTrigger = Trigger_SoftSingle,
    }
}
