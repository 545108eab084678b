/*
 * Generates a w by h grid of solid and empty cells as a cave-like background using a cellular
 * automaton. The grid is seeded randomly inside a 3-cell border, then put through three anneal
 * passes and one smooth pass. Every pass builds a fresh grid from the previous one, so all cells
 * update from the same generation. isSolid then answers queries and treats anything outside the
 * grid as empty.
 */
using System;

namespace PlatformerPrototype
{
	public class RandomBackground
	{
		int[,] shape;
		int w;
		int h;
		
		Random r;
		
		public RandomBackground (int w, int h, Random r)
		{
			this.r = r;
			
			shape = new int[w,h];
			this.w = w;
			this.h = h;
			populateRandom();
			// Annealing first and smoothing last matters: anneal grows clusters, while smooth
			// keeps only cells with five or more neighbours.
			for (int i=0;i<3;i++) anneal();
			for (int i=0;i<1;i++) smooth();
		}
		

		
		public void anneal() {
			int[,] swap = new int[w,h];
			for (int y=0;y<h;y++) {
				for (int x=0;x<w;x++) {
					// Cells with 4 or 6 to 8 neighbours become solid. Cells with 3 or 5 stay solid
					// only if already solid, and all other counts become empty.
					switch(countNeighbours(x,y)) {
					case 3: case 5:
						if (shape[x,y]==1) swap[x,y]=1;
						break;
					case 4: case 6: case 7: case 8:
						swap[x,y]=1;
						break;
					default:
						swap[x,y]=0;
						break;
					}
				}
			}
			shape = swap;
		}
		public void smooth() {
			int[,] swap = new int[w,h];
			for (int y=0;y<h;y++) {
				for (int x=0;x<w;x++) {
					switch(countNeighbours(x,y)) {
					case 5:case 6: case 7: case 8:
						swap[x,y]=1;
						break;
					default:
						swap[x,y]=0;
						break;
					}
				}
			}
			shape = swap;
		}
		
		public void populateRandom(){
			for (int y=3;y<h-3;y++) {
				for (int x=3;x<w-3;x++){
					// Next(3) gives 0, 1 or 2, and 2 is folded to 0, so each interior cell is
					// solid with a one in three chance.
					shape[x,y]=r.Next(3);
					if (shape[x,y]==2) shape[x,y]=0;					
				}
			}
		}
		/// <summary>
		/// Sums the neighbour counts of each solid neighbour; edge cells simply contribute less.
		/// </summary>
		public int countNeighboursExtended(int x,int y) {
			int cnt=0;
			try{
				if (shape[x,y-1]!=0) cnt+=countNeighbours(x,y-1);
			}catch{}
			try{
				if (shape[x,y+1]!=0) cnt+=countNeighbours(x,y+1);
			}catch{}
			try{
				if (shape[x+1,y-1]!=0) cnt+=countNeighbours(x+1,y-1);
			}catch{}
			try{
				if (shape[x+1,y+1]!=0) cnt+=countNeighbours(x+1,y+1);
			}catch{}
			try{
				if (shape[x+1,y]!=0) cnt+=countNeighbours(x+1,y);
			}catch{}
			try{
				if (shape[x-1,y-1]!=0) cnt+=countNeighbours(x-1,y-1);
			}catch{}
			try{
				if (shape[x-1,y+1]!=0) cnt+=countNeighbours(x-1,y+1);
			}catch{}
			try{
				if (shape[x-1,y]!=0) cnt+=countNeighbours(x-1,y);
			}catch{}
			return cnt;
		}
		
		/// <summary>
		/// Any of the eight surrounding cells that falls outside the grid throws an index
		/// exception, which is caught, so it counts as empty.
		/// </summary>
		public int countNeighbours(int x,int y) {
			int cnt=0;
			try{
				if (shape[x,y-1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x,y+1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x+1,y-1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x+1,y+1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x+1,y]!=0) cnt++;
			}catch{}
			try{
				if (shape[x-1,y-1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x-1,y+1]!=0) cnt++;
			}catch{}
			try{
				if (shape[x-1,y]!=0) cnt++;
			}catch{}
			return cnt;
		}
		
		public void cull(){
			int[,] swap = new int[w,h];
			for (int y=0;y<h;y++) {
				for (int x=0;x<w;x++) {
					// Keeps a cell with 3 to 5 neighbours only if it is solid, and fills any cell
					// with 6 or more.
					switch(countNeighbours(x,y)) {
					case 3:case 4: case 5:						
						if (shape[x,y]==1) swap[x,y]=1;
						break;
					case 6: case 7: case 8:
						swap[x,y]=1;
						break;
					default:
						swap[x,y]=0;
						break;
					}
				}
			}
			shape = swap;
		}
		public bool isSolid(int x,int y){
			if (x<0 || y < 0 || y >= h || x >= w) return false;
			return shape[x,y]!=0;
		}
		
	}
}
