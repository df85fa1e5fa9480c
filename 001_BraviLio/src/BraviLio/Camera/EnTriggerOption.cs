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
        ConsequenceTrigger = Trigger_SoftContinue,
        /// <summary>
        /// 软件单触发
        /// </summary>
        Trigger_SoftSingle = 3,
        OneTrigger = Trigger_SoftSingle,
    }
}
