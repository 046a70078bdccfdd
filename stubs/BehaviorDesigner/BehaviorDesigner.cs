// Stand-in for the BehaviorDesigner asset (BehaviorDesigner.Runtime, BehaviorDesigner.Runtime.Tasks):
// not the asset. A BehaviorTree runs its tasks as one sequence, as a tree of a single Sequence
// that restarts when complete: each frame it resumes the task that is running, goes on to the next
// after a Success, and starts again from the first once a task fails or the last one succeeds.
// A task's shared-variable fields are bound by name to the tree's variables, so tasks share them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

    public abstract class Task
    {
        public virtual void OnAwake() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
    }

    public abstract class Action : Task { }
    public abstract class Conditional : Task { }
}

namespace BehaviorDesigner.Runtime
{
    using BehaviorDesigner.Runtime.Tasks;

    public abstract class SharedVariable
    {
        internal abstract void SetObject(object value);
    }

    public class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        internal override void SetObject(object value) { Value = (T)value; }
    }

    public class SharedTransform : SharedVariable<Transform> { }

    public class BehaviorTree : MonoBehaviour
    {
        /// <summary>The tree as the editor saves it, one task a line: its type's full name, then
        /// "field=value" settings of its plain fields, e.g. "Game.FindFood targetTag=Food".</summary>
        public string[] tasks = new string[0];
        /// <summary>The tree's variables and their starting values (objects of the scene or prefab).</summary>
        public string[] variableNames = new string[0];
        public UnityEngine.Object[] variableValues = new UnityEngine.Object[0];

        [NonSerialized] List<Task> taskList;
        [NonSerialized] Dictionary<string, SharedVariable> variables;
        [NonSerialized] int current;

        void Awake()
        {
            variables = new Dictionary<string, SharedVariable>();
            taskList = tasks.Select(CreateTask).ToList();
            foreach (var task in taskList) task.OnAwake();
        }

        Task CreateTask(string line)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(parts[0])).FirstOrDefault(t => t != null);
            if (type == null) throw new TypeLoadException("No task type " + parts[0]);
            var task = (Task)Activator.CreateInstance(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(SharedVariable).IsAssignableFrom(f.FieldType)) f.SetValue(task, Variable(f.Name, f.FieldType));
            }
            foreach (var setting in parts.Skip(1))
            {
                var kv = setting.Split(new[] { '=' }, 2);
                var f = type.GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(task, Convert.ChangeType(kv[1], f.FieldType, CultureInfo.InvariantCulture));
            }
            return task;
        }

        SharedVariable Variable(string name, Type type)
        {
            SharedVariable v;
            if (variables.TryGetValue(name, out v)) return v;
            v = (SharedVariable)Activator.CreateInstance(type);
            int i = Array.IndexOf(variableNames, name);
            if (i >= 0 && i < variableValues.Length) v.SetObject(variableValues[i]);
            variables[name] = v;
            return v;
        }

        void Update()
        {
            for (int step = 0; step < taskList.Count; step++)
            {
                var status = taskList[current].OnUpdate();
                if (status == TaskStatus.Running) return;
                if (status == TaskStatus.Failure || current == taskList.Count - 1)
                {
                    current = 0;
                    return;
                }
                current++;
            }
        }
    }
}
