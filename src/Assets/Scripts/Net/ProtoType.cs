public class ProtoType
{
    public const uint DAILY_TASK_YES = ProtoSendID.MSG_TASK_GET_REWARD; // 624: (taskid:uint32), DailyTaskUI/DailyTaskIcon send the task config id
}
