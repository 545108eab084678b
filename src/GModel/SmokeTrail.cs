/*
 * Draws a ribbon through the last 20 points passed to addPoint, as a triangle strip whose
 * half-height at each point shrinks from h toward zero as the point ages. The shader program is
 * shared by all trails and made by the first constructor; each draw rebuilds this trail's vertex
 * buffer and frees the previous one.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using PlatformerPrototype;


namespace GModel
{
	public class SmokeTrail
	{
		private static ShaderProgram program;
		private List<float[]>points;
		private int h;
		private VertexBuffer vbuffer;
        Random r=new Random();
		public SmokeTrail(int h)
		{
			this.h=h;
			this.points=new List<float[]>();
			if (program == null)
			{
				program = new ShaderProgram("/Application/shaders/TexOnly.cgx");
				program.SetUniformBinding(0, "WorldViewProj");
				program.SetAttributeBinding(0, "a_Position");
			}
		}
		public void addPoint(float x,float y){
			// Slot 3 is the point's age; it starts at 0, so a fresh point spans the full height
			// 2*h.
			points.Add (new float[4]{x,y,0,0});
			if(points.Count>20)points.RemoveAt (0);
		}
		public void draw(GraphicsContext graphics, Matrix4 worldViewProj){
			// With fewer than three points, nothing is drawn.
			if(points.Count<3)return;
			int i=0;
			List<float> list=new List<float>();
			List<float> texs=new List<float>();
			int t=0;
			foreach(float[]f in points){
			    // Age rises by 0.3 per draw up to h, plus up to 0.02 random jitter. With h 6, a
			    // point spans y-6 to y+6 when added and collapses to a line after about 20 draws.
			    if(f[3]<h)f[3]+=0.3f;
			    if(f[3]>h)f[3]=h;
                f[3]+=0.02f*(float)r.NextDouble();
			    list.Add (f[0]);
				list.Add (f[1]-(h-f[3]));
				list.Add (f[2]);
				list.Add (f[0]);
				list.Add (f[1]+(h-f[3]));
				list.Add (f[2]);
				if(t%2==0){
				    texs.Add (i++);
					texs.Add (i++);
					texs.Add (i++);
				    texs.Add (i++);
				}else{
				    texs.Add (i++);
					texs.Add (i++);
					texs.Add (i++);
				    texs.Add (i++);
				}
			    t++;
			}
            // The newest point's four UV values are set to 0.
            texs[texs.Count-4]=0;texs[texs.Count-3]=0;texs[texs.Count-2]=0;texs[texs.Count-1]=0;
			// Each point gives two vertices, so the vertex count is t*2; the last draw's buffer is freed.
			if(this.vbuffer!=null)this.vbuffer.Dispose();
			this.vbuffer = new VertexBuffer(t*2, VertexFormat.Float3, VertexFormat.Float2);
			vbuffer.SetVertices(0, list.ToArray());
			vbuffer.SetVertices(1, texs.ToArray());
			
			program.SetUniformValue(0, ref worldViewProj);
			
			graphics.SetShaderProgram(program);
			graphics.SetVertexBuffer(0, vbuffer);
			graphics.Enable(EnableMode.Blend);
			
			graphics.DrawArrays(DrawMode.TriangleStrip, 0, t*2);
			graphics.Disable(EnableMode.Blend);
		}
	}
}
