precision mediump float;

uniform sampler2D Texture1;
uniform vec4 Parameters[1];
#define ReferenceAlpha Parameters[0].x

varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    if (texture2D(Texture1, vTexCoord).a < ReferenceAlpha)
    {
        discard;
    }

    gl_FragColor = vColor;
}
