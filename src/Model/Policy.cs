/*
 * A policy document record with category, content, description, name, password, modified date,
 * version and attachment, all kept as plain settable properties.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace TORDARIX.Model {
    public class Policy {

        public string Category { get; set; }
        public string Content { get; set; }
        public string Description { get; set; }
        public string DocName { get; set; }
        public string DocumentPassword { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string Version { get; set; }
        public string Attachment { get; set; }
    }
}
