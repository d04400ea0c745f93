precision mediump float;

uniform sampler2D Texture0;
uniform vec4 Parameters[5];
#define Alpha Parameters[1].w
#define DiffuseColor Parameters[2].xyz

varying vec2 vTexCoord;

void main()
{
    vec4 color = vec4(DiffuseColor, Alpha);
    color *= texture2D(Texture0, vTexCoord);
    gl_FragColor = color;
}
