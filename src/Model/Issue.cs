/*
 * An issue with id, name, description, priority as text, and creation time.
 */
using System;

namespace TORDARIX.Model {
    public class Issue {
        public string IssueId { get; set; }
        public string IssueName { get; set; }
        public string IssueDesc { get; set; }
        public string IssuePriority { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
