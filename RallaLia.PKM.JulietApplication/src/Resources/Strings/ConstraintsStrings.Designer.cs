namespace RallaLia.PKM.JulietApplication.Resources.Strings {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class ConstraintsStrings {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal ConstraintsStrings() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RallaLia.PKM.JulietApplication.Resources.Strings.ConstraintsStrings", typeof(ConstraintsStrings).Assembly);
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
		
		internal static string CannotMove {
			get {
				return ResourceManager.GetString("CannotMove", resourceCulture);
			}
		}
		
		internal static string ErrorCannotCreateWithDuplicatedRelativeTransformError {
			get {
				return ResourceManager.GetString("ErrorCannotCreateWithDuplicatedRelativeTransformError", resourceCulture);
			}
		}
		
		internal static string ErrorCannotUseDuplicateAnimation {
			get {
				return ResourceManager.GetString("ErrorCannotUseDuplicateAnimation", resourceCulture);
			}
		}
		
		internal static string ErrorCannotUseInvisiblePartAsStaticPart {
			get {
				return ResourceManager.GetString("ErrorCannotUseInvisiblePartAsStaticPart", resourceCulture);
			}
		}

		internal static string ErrorConstraintPartIsTheSameAsStaticPart {
			get {
				return ResourceManager.GetString("ErrorConstraintPartIsTheSameAsStaticPart", resourceCulture);
			}
		}
		
		internal static string ErrorMustHaveEndPosition {
			get {
				return ResourceManager.GetString("ErrorMustHaveEndPosition", resourceCulture);
			}
		}
		
		internal static string ErrorMustHaveInnerBoundary {
			get {
				return ResourceManager.GetString("ErrorMustHaveInnerBoundary", resourceCulture);
			}
		}
		
		internal static string ErrorMustHaveOuterBoundary {
			get {
				return ResourceManager.GetString("ErrorMustHaveOuterBoundary", resourceCulture);
			}
		}
		
		internal static string ErrorNameAlreadyExist {
			get {
				return ResourceManager.GetString("ErrorNameAlreadyExist", resourceCulture);
			}
		}
	
		internal static string ErrorNameCannotBeEmpty {
			get {
				return ResourceManager.GetString("ErrorNameCannotBeEmpty", resourceCulture);
			}
		}
		
		internal static string ErrorStaticPartNameCannotBeEmpty {
			get {
				return ResourceManager.GetString("ErrorStaticPartNameCannotBeEmpty", resourceCulture);
			}
		}
		
		internal static string FinishButtonText {
			get {
				return ResourceManager.GetString("FinishButtonText", resourceCulture);
			}
		}
		
		internal static string LeftHandedThread {
			get {
				return ResourceManager.GetString("LeftHandedThread", resourceCulture);
			}
		}
		
		internal static string MoveFreely {
			get {
				return ResourceManager.GetString("MoveFreely", resourceCulture);
			}
		}
		
		internal static string NextButtonText {
			get {
				return ResourceManager.GetString("NextButtonText", resourceCulture);
			}
		}
		
		internal static string RightHandedThread {
			get {
				return ResourceManager.GetString("RightHandedThread", resourceCulture);
			}
		}
		
		internal static string WizardNestedAnimatedConstraintsErrorMessage {
			get {
				return ResourceManager.GetString("WizardNestedAnimatedConstraintsErrorMessage", resourceCulture);
			}
		}
		
		internal static string WizardNestedAnimatedConstraintsErrorMessageTitle {
			get {
				return ResourceManager.GetString("WizardNestedAnimatedConstraintsErrorMessageTitle", resourceCulture);
			}
		}
		
		internal static string WizardNestedAnimatedConstraintsKeyFrameListEnding {
			get {
				return ResourceManager.GetString("WizardNestedAnimatedConstraintsKeyFrameListEnding", resourceCulture);
			}
		}
	
		internal static string WizardNestedAnimatedConstraintsKeyFrameListFormat {
			get {
				return ResourceManager.GetString("WizardNestedAnimatedConstraintsKeyFrameListFormat", resourceCulture);
			}
		}
	}
}
