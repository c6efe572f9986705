// Stand-in for the Dalvodex API server: the users' tasks, their states and the state changes.
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A task as stored: the app's VmtTasksVo1 plus its node and the time worked on it.</summary>
public class TaskRow : VmtTasksVo1
{
    public string Node { get; set; }
    /// <summary>When the task last went to WP (null when not in progress).</summary>
    public DateTime? WorkingSince { get; set; }
    public long WorkedSeconds { get; set; }

    public VmtTasksVo1 ToVo() => new VmtTasksVo1
    {
        TskId = TskId, TskOwnerId = TskOwnerId, TskDepotId = TskDepotId, TskUsername = TskUsername,
        TskName = TskName, TskTaskType = TskTaskType, TskPriority = TskPriority, TskState = TskState,
        TskCreatedOn = TskCreatedOn, TskEnabledDate = TskEnabledDate, TskElapsedTime = TskElapsedTime,
        TskOrderId = TskOrderId, TskRefId = TskRefId, TskDescription = TskDescription, TskNotes = TskNotes,
    };
}

public class TasksArea : Area
{
    /// <summary>Task states: AC assigned, WP in progress, PS paused, CP complete, CA cancelled.</summary>
    public const string Assigned = "AC", Working = "WP", Paused = "PS", Complete = "CP", Cancelled = "CA";
    /// <summary>The state codes SetTaskState takes: RS start or resume, PS pause, CP finish.</summary>
    public const string Start = "RS";

    /// <summary>The options GetTaskStates answers (the popup relabels them by taskstate_name).</summary>
    public List<TaskStates> States { get; set; } = new List<TaskStates>();
    [JsonProperty("Tasks")] public List<TaskRow> Rows { get; set; } = new List<TaskRow>();

    public TaskRow Find(string node, long id) => Rows.FirstOrDefault(t => t.TskId == id && Same(t.Node, node));

    /// <summary>GetUserTasks: the user's open tasks (not CP or CA) at the node's depot and owner, optionally of one type.</summary>
    public List<VmtTasksVo1> ForUser(VmtTasksVo1Query q)
    {
        CheckNode(q.Node);
        return Rows.Where(t => Same(t.Node, q.Node) && Same(t.TskUsername, q.TskUsername)
                && t.TskDepotId == q.TskDepotId && t.TskOwnerId == q.TskOwnerId
                && t.TskState != Complete && t.TskState != Cancelled
                && (string.IsNullOrWhiteSpace(q.TskTaskType) || Same(t.TskTaskType, q.TskTaskType)))
            .OrderBy(t => t.TskPriority).ThenBy(t => t.TskId).Select(t => t.ToVo()).ToList();
    }

    /// <summary>
    /// SetTaskState: RS starts (AC) or resumes (PS) a task into WP, PS pauses a WP task, CP
    /// finishes a WP or PS task. Answers "SUCCESS" or the reason it was refused.
    /// </summary>
    public string SetState(VmtUpdateTaskQuery q)
    {
        var task = Find(q.Node, q.TskId);
        if (task == null)
            return $"La tarea {q.TskId} no existe en el nodo {q.Node}";
        if (!Same(task.TskUsername, q.TskUsername))
            return $"La tarea {task.TskId} no está asignada al usuario {q.TskUsername}";
        var from = task.TskState;
        var code = q.TskNewState?.Trim().ToUpperInvariant();
        string to = code switch
        {
            Start when from == Assigned || from == Paused => Working,
            Paused when from == Working => Paused,
            Complete when from == Working || from == Paused => Complete,
            Start or Paused or Complete => null,
            _ => "?",
        };
        if (to == "?")
            return $"El estado {q.TskNewState} no se puede asignar desde el equipo";
        if (to == null)
            return $"La tarea {task.TskId} está en estado {from} y no admite el cambio a {code}";
        if (to == Complete && task.TskTaskType == "IB")
            Store.Inbound.Finish(task);
        Move(task, to);
        return "SUCCESS";
    }

    /// <summary>Moves a task to a state, keeping its enabled date and time worked.</summary>
    public void Move(TaskRow task, string to)
    {
        var now = Store.Now;
        if (task.TskState == Working && task.WorkingSince != null)
            task.WorkedSeconds += (long)(now - task.WorkingSince.Value).TotalSeconds;
        task.WorkingSince = to == Working ? now : null;
        if (to == Working && task.TskEnabledDate == null)
            task.TskEnabledDate = now;
        var worked = TimeSpan.FromSeconds(task.WorkedSeconds);
        task.TskElapsedTime = $"{(int)worked.TotalHours:00}:{worked.Minutes:00}:{worked.Seconds:00}";
        task.TskState = to;
    }
}
