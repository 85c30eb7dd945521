/*
 * Serializable attachment payload. An attachment carries a list of linked resources, and each
 * resource pairs a name and a media type string with its raw byte body.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    [Serializable]
    public class NotificationAttachment
    {
        public List<NotificationLinkedResource> LinkedResources { get; set; }
    }

    [Serializable]
    public class NotificationLinkedResource
    {
        public string Name { get; set; }
        public string MediaType { get; set; }
        public byte[] Body { get; set; }
    }

}
