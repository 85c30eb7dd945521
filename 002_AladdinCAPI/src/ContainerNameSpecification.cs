/*
 * Holds container-naming data in three classes whose values are fixed at construction, and defines
 * an exception for a badly formatted container name. The classes differ in what locates the
 * container: a reader name; a device identifier plus an applet GUID; or a reader name, token
 * identifier, preferred applet and a map of applets. All three return the same NameTemplate from
 * the localized message resources. The exception's parameterless and inner-exception-only
 * constructors supply a localized default message.
 */
using Aladdin.CAPI.Localization;
using Aladdin.Logging;
using System;
using System.Collections.Generic;

namespace Aladdin.CAPI
{
    public class ContainerNameSpecification : IContainerNameSpecification
    {
        /// <summary>
        /// Arguments are stored as given, with no null or format check, and the private setters
        /// keep them unchanged afterwards.
        /// </summary>
        public ContainerNameSpecification(string readername, string containerName)
        {
            ReaderName = readername;
            ContainerName = containerName;
        }

        public string ReaderName { get; private set; }
        public string ContainerName { get; private set; }

        public string NameTemplate
        {
            // Taken from the localized resources rather than built from ReaderName or
            // ContainerName, so it is the same for every instance.
            get { return Message.CONTAINER_NAME_TEMPLATE; }
        }

    }

    public class ContainerNameSpecification2 : IContainerNameSpecification
    {
        public ContainerNameSpecification2(string containerName, string deviceUid, Guid appletGuid)
        {
            ContainerName = containerName;
            DeviceUid = deviceUid;
            // AppletGuid is a value type, so it can never be null.
            AppletGuid = appletGuid;
        }

        public string ContainerName { get; private set; }
        public string DeviceUid { get; private set; }
        public Guid AppletGuid { get; private set; }

        public string NameTemplate
        {
            get { return Message.CONTAINER_NAME_TEMPLATE; }
        }
    }

    public class ContainerNameSpecification3 : IContainerNameSpecification
    {
        public ContainerNameSpecification3(string containerName, string readerName, string tokenId, Guid priorityApplet, Dictionary<Guid, string> applets)
        {
            ContainerName = containerName;
            ReaderName = readerName;
            TokenId = tokenId;
            PriorityApplet = priorityApplet;
            // Only the dictionary reference is stored, so later changes the caller makes to that
            // map show through Applets.
            Applets = applets;
        }

        public string ContainerName { get; private set; }
        public string ReaderName { get; private set; }
        public string TokenId { get; private set; }
        /// <summary>
        /// Kept apart from Applets; nothing here checks that it is one of the map's keys.
        /// </summary>
        public Guid PriorityApplet { get; private set; }
        public Dictionary<Guid, string> Applets { get; private set; }

        public string NameTemplate
        {
            get { return Message.CONTAINER_NAME_TEMPLATE; }
        }
    }

    /// <summary>
    /// Исключение - недопустимый формат имени контейнера
    /// </summary>
    [DebugAspect]
    public class BadContainerNameFormatException : SystemException
    {

        /// <summary>
        /// A caller-supplied message replaces the localized default.
        /// </summary>
        public BadContainerNameFormatException(string message, Exception exception)
            : base(message, exception)
        {
        }
        public BadContainerNameFormatException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Only the inner exception is given, so the localized bad-format text becomes the message.
        /// </summary>
        public BadContainerNameFormatException(Exception exception)
            : base(global::Aladdin.CAPI.Localization.Message.E_BAD_CONTAINER_NAME_FORMAT, exception)
        {
        }
        public BadContainerNameFormatException()
            : base(global::Aladdin.CAPI.Localization.Message.E_BAD_CONTAINER_NAME_FORMAT)
        {
        } //BadContainerNameFormatException()
    }
}
