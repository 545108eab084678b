// Stand-in for the PSM SDK (Sce.PlayStation.Core.Graphics): loads check their files and draws check
// their buffers, but nothing is drawn.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Graphics
{
	public enum ClearMask { Depth = 2 }

	public enum EnableMode { Blend }

	public enum DrawMode { Triangles, TriangleStrip }

	public enum VertexFormat { Float2 = 2, Float3 = 3, Float4 = 4 }

	public enum TextureFilterMode { Disabled }

	internal static class Files
	{
		/// <summary>
		/// Throws as the device does when a content file is missing.
		/// </summary>
		public static void Check(string path) {
			if (!File.Exists(path))
				throw new FileNotFoundException("File not found: " + path, path);
		}
	}

	public class Texture2D
	{
		internal Texture2D() {
		}

		public Texture2D(string path, bool mipmap) {
			Files.Check(path);
		}

		public void SetFilter(TextureFilterMode mode) {
		}
	}

	public class ShaderProgram
	{
		public ShaderProgram(string path) {
			Files.Check(path);
		}

		public void SetUniformBinding(int index, string name) {
		}

		public void SetAttributeBinding(int index, string name) {
		}

		public void SetUniformValue(int index, ref Matrix4 value) {
		}

		public void SetUniformValue(int index, float value) {
		}

		public void SetUniformValue(int index, int value) {
		}
	}

	public class VertexBuffer
	{
		internal int count;
		VertexFormat[] formats;

		public VertexBuffer(int vertexCount, params VertexFormat[] formats) {
			count = vertexCount;
			this.formats = formats;
		}

		/// <summary>
		/// The data must give every vertex one value of the stream's format.
		/// </summary>
		public void SetVertices(int stream, float[] data) {
			if (data.Length != count * (int)formats[stream])
				throw new ArgumentException("vertex stream " + stream + " has " + data.Length + " floats for " + count + " vertices");
		}

		/// <summary>
		/// Frees the vertices; a freed buffer has none to draw.
		/// </summary>
		public void Dispose() {
			count = 0;
		}
	}

	public class GraphicsContext
	{
		ShaderProgram program;
		VertexBuffer buffer;

		public void Clear(ClearMask mask) {
		}

		public void SetShaderProgram(ShaderProgram program) {
			this.program = program;
		}

		public void SetVertexBuffer(int index, VertexBuffer buffer) {
			this.buffer = buffer;
		}

		public void SetTexture(int index, Texture2D texture) {
		}

		public void Enable(EnableMode mode) {
		}

		public void Disable(EnableMode mode) {
		}

		/// <summary>
		/// Checks that a program and a buffer holding the vertices are set.
		/// </summary>
		public void DrawArrays(DrawMode mode, int first, int count) {
			if (program == null || buffer == null || first + count > buffer.count)
				throw new InvalidOperationException("nothing to draw " + count + " vertices from");
		}

		public void SwapBuffers() {
		}
	}
}
