/*
 * Contract for log rotation covering parameter setup, partition checks, initialization and
 * switching, and deletion of old records, with events for the outcomes of these steps.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public interface ILogRotationProvider
    {
        bool PartitionsIsSupported { get;}

        void InitParameters();

        bool CheckPartitionParameter();
        bool InitializePartitions();
        bool SwitchPartition();
        void DeleteOldRecords();

        event EventHandler<LogRotationEventArgs> OnPartitionParameterIsInvalid;
        event EventHandler<LogRotationEventArgs> OnPartitionInitialization;
        event EventHandler<LogRotationEventArgs> OnPartitionRebuilded;

        /// <summary>
        /// These four events each name one rotation outcome: a partition switched, added or
        /// deleted, or records deleted.
        /// </summary>
        event EventHandler<LogRotationEventArgs> OnPartitionSwitched;
        event EventHandler<LogRotationEventArgs> OnPartitionAdded;
        event EventHandler<LogRotationEventArgs> OnPartitionDeleted;
        event EventHandler<LogRotationEventArgs> OnRecordsDeleted;
    }
}
