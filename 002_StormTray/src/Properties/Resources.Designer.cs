namespace Storm.Tray.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Storm.Tray.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        internal static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        internal static string CloseAll {
            get {
                return ResourceManager.GetString("CloseAll", resourceCulture);
            }
        }
        
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        internal static string For_ {
            get {
                return ResourceManager.GetString("For_", resourceCulture);
            }
        }
        
        internal static string HaveCount_ {
            get {
                return ResourceManager.GetString("HaveCount_", resourceCulture);
            }
        }
        
        internal static string HaveRequest_ {
            get {
                return ResourceManager.GetString("HaveRequest_", resourceCulture);
            }
        }
        
        internal static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap imgClose {
            get {
                object obj = ResourceManager.GetObject("imgClose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string JustNow {
            get {
                return ResourceManager.GetString("JustNow", resourceCulture);
            }
        }
        
        internal static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        internal static string MsgPleaseLoginFirst {
            get {
                return ResourceManager.GetString("MsgPleaseLoginFirst", resourceCulture);
            }
        }
        
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        internal static string NotificationHistory {
            get {
                return ResourceManager.GetString("NotificationHistory", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BrideriaBillingLogo {
            get {
                object obj = ResourceManager.GetObject("BrideriaBillingLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon BrideriaIcon {
            get {
                object obj = ResourceManager.GetObject("BrideriaIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon BrideriaIconNotificationRead {
            get {
                object obj = ResourceManager.GetObject("BrideriaIconNotificationRead", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon BrideriaIconNotificationUnRead {
            get {
                object obj = ResourceManager.GetObject("BrideriaIconNotificationUnRead", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon BrideriaIconStarting {
            get {
                object obj = ResourceManager.GetObject("BrideriaIconStarting", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string Request {
            get {
                return ResourceManager.GetString("Request", resourceCulture);
            }
        }
        
        internal static string RequestGroupNumber {
            get {
                return ResourceManager.GetString("RequestGroupNumber", resourceCulture);
            }
        }
        
        internal static string RequestNumber {
            get {
                return ResourceManager.GetString("RequestNumber", resourceCulture);
            }
        }
        
        internal static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        internal static string ServerLink {
            get {
                return ResourceManager.GetString("ServerLink", resourceCulture);
            }
        }
        
        internal static string Starting {
            get {
                return ResourceManager.GetString("Starting", resourceCulture);
            }
        }
        
        internal static string XYAgo {
            get {
                return ResourceManager.GetString("XYAgo", resourceCulture);
            }
        }
    }
}
