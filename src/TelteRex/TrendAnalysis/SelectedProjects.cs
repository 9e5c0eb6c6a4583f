/*
 * Groups project file paths analyzed together under one version label; the path list starts empty.
 */
using System;
using System.Collections.Generic;

namespace TelteRex.TrendAnalysis {
    public class SelectedProjects {
        public List<string> ProjectPaths { set; get; }
        public string Version { set; get; }

        public SelectedProjects() {
            ProjectPaths = new List<string>();
        }
    }
}
