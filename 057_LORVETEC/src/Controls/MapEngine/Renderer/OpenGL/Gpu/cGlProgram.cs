/*
 * Wraps a GLSL program made through the ARB shader-object entry points, which are looked up at run
 * time. ReadCapabilities must run first, while a context is current. It stores each looked-up
 * function in a static delegate, and sets glCreateProgramObjectARB only when all the entry points
 * it tests were found, so that field being null means GLSL cannot be used. The constructor creates
 * the program, compiles and attaches each given shader, then links. Parameters made by
 * CreateParameter are tracked, so toggling Enabled switches both the program binding and their
 * attribute arrays; Dispose turns the program off and deletes its shaders and the program.
 */
using System;
using Bindings.Graphics.OpenGL;

namespace LORVETEC.Controls.MapEngine.Renderer.OpenGL.Gpu
{
	/// <summary>
	/// A GLSL program (ARB shader objects) built from a vertex and a fragment source; either may be
	/// null. The entry points are read by ReadCapabilities once a context is current; without them
	/// (no GLSL) SupportsGLSL is false and no program is built.
	/// </summary>
	internal class cGlProgram : IDisposable
	{
		/// <summary>
		/// Delegate types for the entry points taken as custom signatures rather than the Gl
		/// binding's own delegate types.
		/// </summary>
		public delegate void glShaderSourceARB(IntPtr shaderObj, int count, string[] source, int[] length);
		public delegate void glLinkProgramARB(IntPtr programObj);
		public delegate void glUseProgramObjectARB(IntPtr programObj);
		public delegate void glVertexAttribPointerARB(int index, int size, int type, int normalized, int stride, float[] pointer);

		private const int GL_VERTEX_SHADER_ARB = 0x8B31;
		private const int GL_FRAGMENT_SHADER_ARB = 0x8B30;

		/// <summary>
		/// Null until ReadCapabilities has run. A null value here is the sign that GLSL is
		/// unavailable.
		/// </summary>
		public static Gl.glCreateProgramObjectARB glCreateProgramObjectARB = null;
		public static Gl.glCreateShaderObjectARB glCreateShaderObjectARB = null;
		public static Gl.glAttachObjectARB glAttachObjectARB = null;
		public static Gl.glCompileShaderARB glCompileShaderARB = null;
		public static Gl.glDeleteObjectARB glDeleteObjectARB = null;
		public static Gl.glGetAttribLocationARB glGetAttribLocationARB = null;
		public static Gl.glGetUniformLocationARB glGetUniformLocationARB = null;
		public static Gl.glEnableVertexAttribArrayARB glEnableVertexAttribArrayARB = null;
		public static Gl.glDisableVertexAttribArrayARB glDisableVertexAttribArrayARB = null;
		public static glShaderSourceARB fnShaderSourceARB = null;
		public static glLinkProgramARB fnLinkProgramARB = null;
		public static glUseProgramObjectARB fnUseProgramObjectARB = null;
		public static glVertexAttribPointerARB fnVertexAttribPointerARB = null;

		/// <summary>
		/// Looks up every entry point again on each call, overwriting the previous delegates.
		/// </summary>
		public static void ReadCapabilities()
		{
			fnShaderSourceARB = (glShaderSourceARB)Gl.GetAddress("glShaderSourceARB", typeof(glShaderSourceARB));
			fnLinkProgramARB = (glLinkProgramARB)Gl.GetAddress("glLinkProgramARB", typeof(glLinkProgramARB));
			fnUseProgramObjectARB = (glUseProgramObjectARB)Gl.GetAddress("glUseProgramObjectARB", typeof(glUseProgramObjectARB));
			fnVertexAttribPointerARB = (glVertexAttribPointerARB)Gl.GetAddress("glVertexAttribPointerARB", typeof(glVertexAttribPointerARB));
			glCreateShaderObjectARB = (Gl.glCreateShaderObjectARB)Gl.GetAddress("glCreateShaderObjectARB", typeof(Gl.glCreateShaderObjectARB));
			glAttachObjectARB = (Gl.glAttachObjectARB)Gl.GetAddress("glAttachObjectARB", typeof(Gl.glAttachObjectARB));
			glCompileShaderARB = (Gl.glCompileShaderARB)Gl.GetAddress("glCompileShaderARB", typeof(Gl.glCompileShaderARB));
			glDeleteObjectARB = (Gl.glDeleteObjectARB)Gl.GetAddress("glDeleteObjectARB", typeof(Gl.glDeleteObjectARB));
			glGetAttribLocationARB = (Gl.glGetAttribLocationARB)Gl.GetAddress("glGetAttribLocationARB", typeof(Gl.glGetAttribLocationARB));
			glGetUniformLocationARB = (Gl.glGetUniformLocationARB)Gl.GetAddress("glGetUniformLocationARB", typeof(Gl.glGetUniformLocationARB));
			glEnableVertexAttribArrayARB = (Gl.glEnableVertexAttribArrayARB)Gl.GetAddress("glEnableVertexAttribArrayARB", typeof(Gl.glEnableVertexAttribArrayARB));
			glDisableVertexAttribArrayARB = (Gl.glDisableVertexAttribArrayARB)Gl.GetAddress("glDisableVertexAttribArrayARB", typeof(Gl.glDisableVertexAttribArrayARB));
			// All or nothing: SupportsGLSL looks at glCreateProgramObjectARB alone.
			Gl.glCreateProgramObjectARB fnCreate = (Gl.glCreateProgramObjectARB)Gl.GetAddress("glCreateProgramObjectARB", typeof(Gl.glCreateProgramObjectARB));
			bool bAll = fnShaderSourceARB != null && fnLinkProgramARB != null && fnUseProgramObjectARB != null && fnVertexAttribPointerARB != null
				&& glCreateShaderObjectARB != null && glAttachObjectARB != null && glCompileShaderARB != null && glDeleteObjectARB != null
				&& glGetAttribLocationARB != null && glEnableVertexAttribArrayARB != null && glDisableVertexAttribArrayARB != null;
			glCreateProgramObjectARB = bAll ? fnCreate : null;
		}

		/// <summary>
		/// Zero after Dispose, which makes any later Dispose return at once.
		/// </summary>
		private IntPtr m_hProgram;
		/// <summary>
		/// Slot 0 holds the vertex shader and slot 1 the fragment shader. A slot is zero when its
		/// source was null.
		/// </summary>
		private IntPtr[] m_hShaders = new IntPtr[2];
		private bool m_bEnabled = false;
		/// <summary>
		/// Kept so the Enabled setter can switch each parameter's attribute array along with the
		/// program.
		/// </summary>
		private System.Collections.ArrayList m_oParameters = new System.Collections.ArrayList();

		public cGlProgram(string sVertexSource, string sFragmentSource)
		{
			// Relies on ReadCapabilities having set glCreateProgramObjectARB. If it is still null,
			// calling it throws NullReferenceException.
			m_hProgram = glCreateProgramObjectARB();
			m_hShaders[0] = AttachShader(GL_VERTEX_SHADER_ARB, sVertexSource);
			m_hShaders[1] = AttachShader(GL_FRAGMENT_SHADER_ARB, sFragmentSource);
			// Linking happens after both shaders are attached. Neither the compile status nor the
			// link status is read here.
			fnLinkProgramARB(m_hProgram);
		}

		private IntPtr AttachShader(int iType, string sSource)
		{
			// A null source creates no shader, so only one stage of the program is provided.
			if (sSource == null)
				return IntPtr.Zero;
			IntPtr hShader = glCreateShaderObjectARB(iType);
			// Passes one string together with its explicit length.
			fnShaderSourceARB(hShader, 1, new string[] { sSource }, new int[] { sSource.Length });
			glCompileShaderARB(hShader);
			glAttachObjectARB(m_hProgram, hShader);
			return hShader;
		}

		public bool Enabled
		{
			get { return m_bEnabled; }
			set
			{
				// When the value is unchanged, no GL call is made.
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				// Using the zero handle unbinds the program, returning to fixed-function drawing.
				fnUseProgramObjectARB(value ? m_hProgram : IntPtr.Zero);
				foreach (cGlParameterShader oParameter in m_oParameters)
					oParameter.EnableArray(value);
			}
		}

		public cGlParameterShader CreateParameter(string sName, bool bVertexAttribute)
		{
			// If the name is not found, GL returns -1. The parameter is still created and tracked,
			// and SetVertexAttributeValue ignores a negative location.
			int iLocation = bVertexAttribute ? glGetAttribLocationARB(m_hProgram, sName) : glGetUniformLocationARB(m_hProgram, sName);
			cGlParameterShader oParameter = new cGlParameterShader(sName, iLocation, bVertexAttribute);
			m_oParameters.Add(oParameter);
			return oParameter;
		}

		public void Dispose()
		{
			if (m_hProgram == IntPtr.Zero)
				return;
			// Turns the program and its arrays off before any objects are deleted.
			Enabled = false;
			foreach (IntPtr hShader in m_hShaders)
				if (hShader != IntPtr.Zero)
					glDeleteObjectARB(hShader);
			glDeleteObjectARB(m_hProgram);
			m_hProgram = IntPtr.Zero;
		}
	}

	/// <summary>A named input of a cGlProgram: a vertex attribute array or a uniform.</summary>
	internal class cGlParameterShader
	{
		public readonly string Name;
		public readonly int Location;
		public readonly bool IsVertexAttribute;
		/// <summary>
		/// Becomes true only after SetVertexAttributeValue has given an array. Until then,
		/// EnableArray does nothing.
		/// </summary>
		private bool m_bHasArray = false;

		internal cGlParameterShader(string sName, int iLocation, bool bVertexAttribute)
		{
			Name = sName;
			Location = iLocation;
			IsVertexAttribute = bVertexAttribute;
		}

		/// <summary>Values per vertex, iSize floats each, iStride bytes apart (0: packed).</summary>
		public void SetVertexAttributeValue(float[] pValues, int iSize, int iStride)
		{
			// Uniforms, and attributes whose name was not found, are ignored.
			if (!IsVertexAttribute || Location < 0)
				return;
			cGlProgram.fnVertexAttribPointerARB(Location, iSize, Gl.GL_FLOAT, Gl.GL_FALSE, iStride, pValues);
			m_bHasArray = true;
		}

		internal void EnableArray(bool bEnable)
		{
			// Enabled calls this only when its value changes, so an array set while the program is
			// already enabled is not switched on until the program is disabled and enabled again.
			if (!m_bHasArray)
				return;
			if (bEnable) cGlProgram.glEnableVertexAttribArrayARB(Location);
			else cGlProgram.glDisableVertexAttribArrayARB(Location);
		}
	}
}
