// Stands in for the .NET Framework's Windows Workflow Foundation 3 (System.Workflow.ComponentModel),
// which Mono ships as an empty assembly. Activities, dependency properties and activity binds, with
// a composite activity that runs its children one after another (see System.Workflow.Runtime).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace System.Workflow.ComponentModel
{
    public enum ActivityExecutionStatus
    {
        Initialized = 0,
        Executing = 1,
        Canceling = 2,
        Closed = 3,
        Compensating = 4,
        Faulting = 5
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, Type ownerType)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty(name, propertyType, ownerType);
        }
    }

    /// <summary>
    /// Binds a property to the member Path of the activity named Name (the workflow or one of its
    /// activities); the value is read when the bound property is read.
    /// </summary>
    public sealed class ActivityBind
    {
        public string Name { get; set; }
        public string Path { get; set; }

        public object GetRuntimeValue(Activity activity)
        {
            Activity root = activity;
            while (root.Parent != null)
                root = root.Parent;

            Activity source = root.Name == Name ? root : root.GetActivityByName(Name);
            if (source == null)
                return null;

            PropertyInfo property = source.GetType().GetProperty(Path);
            return property == null ? null : property.GetValue(source, null);
        }
    }

    public abstract class DependencyObject : IComponent
    {
        private readonly Dictionary<DependencyProperty, object> m_Values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dependencyProperty)
        {
            object value;
            if (!m_Values.TryGetValue(dependencyProperty, out value))
                return null;

            ActivityBind bind = value as ActivityBind;
            if (bind != null)
                return bind.GetRuntimeValue((Activity)this);

            return value;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            m_Values[dependencyProperty] = value;
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            m_Values[dependencyProperty] = bind;
        }

        public ISite Site { get; set; }

        public event EventHandler Disposed;

        public void Dispose()
        {
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }
    }

    public class Activity : DependencyObject
    {
        public Activity()
        {
        }

        public string Name { get; set; }

        public CompositeActivity Parent { get; internal set; }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        internal Activity GetActivityByName(string strName)
        {
            CompositeActivity composite = this as CompositeActivity;
            if (composite == null)
                return null;

            foreach (Activity child in composite.Activities)
            {
                if (child.Name == strName)
                    return child;

                Activity found = child.GetActivityByName(strName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public sealed class ActivityExecutionContext
    {
        internal ActivityExecutionContext(Activity activity)
        {
            Activity = activity;
        }

        public Activity Activity { get; private set; }

        /// <summary>
        /// Runs the activity and returns the status it closed with.
        /// </summary>
        internal static ActivityExecutionStatus Run(Activity activity)
        {
            return activity.Execute(new ActivityExecutionContext(activity));
        }
    }

    public class CompositeActivity : Activity
    {
        private readonly ActivityCollection m_Activities;

        public CompositeActivity()
        {
            m_Activities = new ActivityCollection(this);
        }

        public ActivityCollection Activities
        {
            get { return m_Activities; }
        }

        /// <summary>
        /// Children may only be added while this is true, as in InitializeComponent.
        /// </summary>
        protected internal bool CanModifyActivities { get; set; }

        /// <summary>
        /// Runs the children in order; a child that does not close ends the run with its status.
        /// </summary>
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            foreach (Activity child in m_Activities)
            {
                ActivityExecutionStatus status = ActivityExecutionContext.Run(child);
                if (status != ActivityExecutionStatus.Closed)
                    return status;
            }
            return ActivityExecutionStatus.Closed;
        }
    }

    public sealed class ActivityCollection : System.Collections.ObjectModel.Collection<Activity>
    {
        private readonly CompositeActivity m_Owner;

        internal ActivityCollection(CompositeActivity owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, Activity item)
        {
            if (!m_Owner.CanModifyActivities)
                throw new InvalidOperationException("Activities can only be changed while CanModifyActivities is true.");

            item.Parent = m_Owner;
            base.InsertItem(index, item);
        }
    }
}
